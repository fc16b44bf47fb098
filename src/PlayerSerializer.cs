/*
 * Converts a Player to and from XML text with DataContractSerializer. Both directions return null
 * instead of throwing when the data cannot be read or written.
 */
using System.IO;
using System.Xml;
using System.Runtime.Serialization;
using ZenteNix.Sudoku;

public static class PlayerSerializer {
	
	public static Player Deserialize(string data) {
		Player player = null;
		// Null or empty input returns null without any attempt to parse.
		if (!string.IsNullOrEmpty(data)) {
			using (StringReader reader = new StringReader(data))
			using (XmlTextReader xml = new XmlTextReader(reader)) {
				// With no resolver, the reader does not fetch external DTDs or entities.
				xml.XmlResolver = null;
				try {
					DataContractSerializer serializer = new DataContractSerializer(typeof(Player));
					// Passing false skips checking that the reader is positioned on the expected
					// Player root element.
					player = serializer.ReadObject(xml, false) as Player;
				} catch {
					// caller handles a null result
					player = null;
				}
			}
		}
		return player;
	}
	
	public static string Serialize(Player player) {
		string data = null;
		using (StringWriter writer = new StringWriter())
		using (XmlTextWriter xml = new XmlTextWriter(writer)) {
			try {
				DataContractSerializer serializer = new DataContractSerializer(typeof(Player));
				serializer.WriteObject(xml, player);
				data = writer.ToString();
			} catch {
				// caller handles a null result
				data = null;
			}
		}
		return data;
	}
}
