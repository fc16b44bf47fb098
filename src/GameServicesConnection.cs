using System;
using GooglePlayGames;
using ZenteNix.Sudoku;

public class GameServicesConnection : IStartupInitializable {

	public Action<IStartupInitializable> Initialized { get; set; }

	public void Initialize(StartupController startupController) {
#if UNITY_ANDROID
		// Play Games becomes the social platform, and startup goes on once sign-in has answered.
		PlayGamesPlatform.Activate();
		UnityEngine.Social.localUser.Authenticate(OnAuthenticated);
#else
		Initialized(this);
#endif
	}
	
	private void OnAuthenticated(bool success) {
		Initialized(this);
	}
	
	private void OnAGSServiceReady() {
		// Handlers unsubscribe themselves so each event signals at most once.
		AGSClient.ServiceReadyEvent -= OnAGSServiceReady;
		Initialized(this);
	}
	
	private void OnAGSServiceNotReady(string error) {
		AGSClient.ServiceNotReadyEvent -= OnAGSServiceNotReady;
		Initialized(this);
	}
}
