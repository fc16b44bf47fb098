using System;
using UnityEngine;
using ZenteNix.Sudoku;

public class AdColonyInitializer : MonoBehaviour, IStartupInitializable {

	private const string IOS_CLIENT_OPTIONS_FORMAT = "{0}";
	private const string ANDROID_CLIENT_OPTIONS_FORMAT = "version:{0},store:google";
	private const string AMAZON_CLIENT_OPTIONS_FORMAT = "version:{0},store:amazon";

	[SerializeField]
	private string baseVersion = "1.0";

	[SerializeField]
	private Platform iosPlatform;

	[SerializeField]
	private Platform androidPlatform;

	[SerializeField]
	private Platform amazonPlatform;

	public Action<IStartupInitializable> Initialized { get; set; }

	public void Initialize(StartupController startupController) {
		string format = IOS_CLIENT_OPTIONS_FORMAT;
		Platform platform = iosPlatform;
		#if UNITY_ANDROID
			format = ANDROID_CLIENT_OPTIONS_FORMAT;
			platform = androidPlatform;
		#endif
		AdColony.Configure(string.Format(format, baseVersion), platform.AppId, platform.ZoneIds);
		if (Initialized != null) Initialized(this);
	}

	[Serializable]
	private class Platform {
		[SerializeField]
		private string appId;

		[SerializeField]
		private string[] zoneIds;

		public string AppId {
			get { return appId; }
		}

		public string[] ZoneIds {
			get { return zoneIds; }
		}
	}
}
