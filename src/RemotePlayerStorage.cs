using System;
using System.Text;
using UnityEngine;
using ZenteNix.Sudoku;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class RemotePlayerStorage : IStartupInitializable {

	public readonly static string STORAGE_KEY = "player";

	private Player localPlayer;
	private bool alreadyInitialized;
	private GoogleCloudStateHandler playServicesStateHandler;

	public RemotePlayerStorage() {
		Initialized += _ => {};
	}

	public Action<IStartupInitializable> Initialized { get; set; }

	public void Initialize(StartupController startupController) {
		localPlayer = startupController.LocalPlayer;
#if UNITY_ANDROID
		// Initialization completes in OnGoogleCloudStateLoaded, once slot 0 is loaded and merged.
		playServicesStateHandler = new GoogleCloudStateHandler { LocalPlayer = localPlayer, StateLoaded = OnGoogleCloudStateLoaded };
		((PlayGamesPlatform) Social.Active).LoadState(0, playServicesStateHandler);
#else
		CheckInitialized();
#endif
	}
	
	public void Save(Player player) {
#if UNITY_ANDROID
		playServicesStateHandler.SavePlayer(player);
#endif
	}
	
	/// <summary>
	/// Failure still completes startup so the game is not blocked on iCloud.
	/// </summary>
	private void OnICloudInitialized(ISN_Result result) {
		if (result.IsSucceeded) {
			RequestICloudData();
		} else {
			CheckInitialized();
		}
	}
	
	private void OnReceivedICloudData(iCloudData data) {
		Player player = PlayerSerializer.Deserialize(data.stringValue);
		Merge(player);

		// Only the first call signals Initialized; later data changes merge silently.
		CheckInitialized();
	}
	
	private void OnICloudDataChanged() {
		RequestICloudData();
	}
	
	private void RequestICloudData() {
		ISN_Singleton<iCloudManager>.instance.requestDataForKey(STORAGE_KEY);
	}

	private void OnAGSCloudDataChanged() {
	}
	
	private void OnGoogleCloudStateLoaded() {
		CheckInitialized();
	}
	
	/// <summary>
	/// localPlayer.Merge ignores null, so unreadable data changes nothing but still rewrites the
	/// local file.
	/// </summary>
	private void Merge(Player player) {
		localPlayer.Merge(player);
		LocalPlayerStorage.Save(localPlayer);
	}

	/// <summary>
	/// Guards against signalling Initialized more than once across several storage callbacks.
	/// </summary>
	private void CheckInitialized() {
		if (!alreadyInitialized) {
			alreadyInitialized = true;
			Initialized(this);
		}
	}

	private class GoogleCloudStateHandler : OnStateLoadedListener {
		
		public Action StateLoaded { get; set; }
		public Action StateSaved { get; set; }

		public Player LocalPlayer { get; set; }
		
		/// <summary>
		/// Load failure with null data still raises StateLoaded.
		/// </summary>
		public void OnStateLoaded(bool success, int slot, byte[] data) {
			if (data != null) {
				LocalPlayer.Merge(PlayerFromBytes(data));
				LocalPlayerStorage.Save(LocalPlayer);
			}
			if (StateLoaded != null) StateLoaded();
		}
		
		/// <summary>
		/// Both copies are merged into the in-memory player, whose serialized form is returned as
		/// the resolved state.
		/// </summary>
		public byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData) {
			if (localData != null || serverData != null) {
				Player localPlayer = localData != null ? PlayerFromBytes(localData) : null;
				Player remotePlayer = serverData != null ? PlayerFromBytes(serverData) : null;
				if (localPlayer != null) {
					localPlayer.Merge(remotePlayer);
				} else {
					localPlayer = remotePlayer;
				}
				LocalPlayer.Merge(localPlayer);
				LocalPlayerStorage.Save(LocalPlayer);
			}
			return BytesFromPlayer(LocalPlayer);
		}
		
		public void OnStateSaved(bool success, int slot) {
			if (StateSaved != null) StateSaved();
		}
		
		public void SavePlayer(Player player) {
			((PlayGamesPlatform) (Social.Active)).UpdateState(0, BytesFromPlayer(player), this);
		}
		
		private Player PlayerFromBytes(byte[] data) {
			// Save data travels as UTF-8 encoded XML text.
			return PlayerSerializer.Deserialize(new UTF8Encoding().GetString(data));
		}
		
		private byte[] BytesFromPlayer(Player player) {
			return new UTF8Encoding().GetBytes(PlayerSerializer.Serialize(player));
		}
	}
}
