/*
 * Loads and saves the player as serialized text in a file named savedata under Unity's persistent
 * data path.
 */
using System.IO;
using UnityEngine;
using ZenteNix.Sudoku;

public static class LocalPlayerStorage {

	public static string FilePath {
		get {
			return Path.Combine(Application.persistentDataPath, "savedata");
		}
	}

	public static Player Load() {
		try {
			return PlayerSerializer.Deserialize(File.ReadAllText(FilePath));
		} catch {
			return null;
		}
	}

	public static void Save(Player player) {
		File.WriteAllText(FilePath, PlayerSerializer.Serialize(player));
	}
}
