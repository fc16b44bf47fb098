using System;
using GooglePlayGames;
using ZenteNix.Sudoku;

public class GameServicesConnection : IStartupInitializable {

	public Action<IStartupInitializable> Initialized { get; set; }

	public void Initialize(StartupController startupController) {
		// Reports ready at once, so no sign-in is awaited during startup.
		Initialized(this);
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
