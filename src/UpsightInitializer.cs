using System;
using System.Linq;
using UnityEngine;
using ZenteNix.Sudoku;

public class UpsightInitializer : MonoBehaviour, IStartupInitializable {

	[SerializeField]
	private UpsightEnvironment[] environments;

	[SerializeField]
	private string activeEnvironment;

	[SerializeField]
	private bool stopSessionOnPause;

	private string activeApiKey;

	public UpsightInitializer() {
		Initialized += _ => {};
	}

	public Action<IStartupInitializable> Initialized { get; set; }

	public void Initialize(StartupController startupController) {
		activeApiKey = null;
		var environment = environments.FirstOrDefault(x => x.Name == activeEnvironment);
		#if UNITY_IOS
			activeApiKey = environment.IosApiKey;
		#elif UNITY_ANDROID
			activeApiKey = environment.AndroidApiKey;
		#endif
		if (!string.IsNullOrEmpty(activeApiKey)) {
			if (environment.IsDebug) {
				KontagentBinding.enableDebug();
			}
			KontagentBinding.startSession(activeApiKey, false);
		}
		Initialized(this);
	}

	private void OnApplicationPause(bool paused) {
		if (stopSessionOnPause && !string.IsNullOrEmpty(activeApiKey)) {
			if (paused) {
				KontagentBinding.stopSession();
			} else {
				KontagentBinding.startSession(activeApiKey, false);
			}
		}
	}

	[Serializable]
	public class UpsightEnvironment {

		[SerializeField]
		private string name;

		[SerializeField]
		private string androidApiKey;

		[SerializeField]
		private string iosApiKey;

		[SerializeField]
		private bool isDebug;

		public string Name {
			get { return name; }
		}

		public string AndroidApiKey {
			get { return androidApiKey; }
		}

		public string IosApiKey {
			get { return iosApiKey; }
		}

		public bool IsDebug {
			get { return isDebug; }
		}
	}
}
