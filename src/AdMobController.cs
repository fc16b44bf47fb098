/*
 * Sets up AdMob banner and interstitial ads once the mediation network components finish their own
 * startup, then reports itself initialized to the startup sequence. A closed interstitial is
 * replaced by a freshly loaded one. When no interstitial is ready, an AdColony video ad is shown
 * instead.
 */
using System;
using System.Linq;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine;
using ZenteNix.Sudoku;

public class AdMobController : MonoBehaviour, IStartupInitializable {

	[SerializeField]
	private string[] testDevices;

	[SerializeField]
	private bool testDevicesEnabled = true;

	[SerializeField]
	private string[] keywords;

	[SerializeField]
	private string bannerAdUnitIdIOS;

	[SerializeField]
	private string bannerAdUnitIdAndroid;

	[SerializeField]
	private string interstitialAdUnitIdIOS;

	[SerializeField]
	private string interstitialAdUnitIdAndroid;

	/// <summary>
	/// Only entries that implement IStartupInitializable are started and waited for before ads are
	/// created.
	/// </summary>
	[SerializeField]
	private MonoBehaviour[] mediationNetworks;

	private BannerView banner;
	private InterstitialAd interstitial;
	private int initializedMediationNetworksCount;

	public string BannerAdUnitId {
		get {
			return bannerAdUnitIdAndroid;
		}
	}

	public string InterstitialAdUnitId {
		get {
			return interstitialAdUnitIdAndroid;
		}
	}

	public Action<IStartupInitializable> Initialized { get; set; }

	public void ShowInterstitial() {
		// Falls back to AdColony when no interstitial unit is set or the current ad has not
		// finished loading.
		if (InterstitialAdUnitId != null && interstitial != null && interstitial.IsLoaded()) {
			interstitial.Show();
		} else {
			AdColony.ShowVideoAd();
		}
	}

	public void Initialize(StartupController startupController) {
		if (mediationNetworks.OfType<IStartupInitializable>().Any()) {
			foreach (MonoBehaviour network in mediationNetworks) {
				// Only IStartupInitializable networks are waited for; the count check below
				// compares against them alone.
				if (network is IStartupInitializable) {
					(network as IStartupInitializable).Initialized += OnMediationNetworkInitialized;
					(network as IStartupInitializable).Initialize(startupController);
				}
			}
		} else {
			Initialized(this);
		}
	}

	private void OnMediationNetworkInitialized(IStartupInitializable sender) {
		// Unsubscribing stops a repeated callback from the same network being counted twice.
		sender.Initialized -= OnMediationNetworkInitialized;
		// Ads are created only when the last initializable network reports; with two such
		// networks, the second callback brings the count to 2 and starts creation.
		if (++initializedMediationNetworksCount == mediationNetworks.OfType<IStartupInitializable>().Count()) {
			CreateBanner();
			CreateInterstitial();
			if (Initialized != null) Initialized(this);
		}
	}

	private void CreateBanner() {
		if (banner != null) {
			banner.Destroy();
		}
		if (BannerAdUnitId != null) {
			banner = new BannerView(BannerAdUnitId, AdSize.SmartBanner, AdPosition.Bottom);
			banner.LoadAd(CreateAdRequest());
		}
	}

	private void CreateInterstitial() {
		if (interstitial != null) {
			// Detached before Destroy so the old ad's close event cannot trigger another reload.
			interstitial.AdClosed -= OnInterstitialClosed;
			interstitial.Destroy();
		}
		if (InterstitialAdUnitId != null) {
			interstitial = new InterstitialAd(InterstitialAdUnitId);
			interstitial.AdClosed += OnInterstitialClosed;
			interstitial.LoadAd(CreateAdRequest());
		}
	}

	private AdRequest CreateAdRequest() {
		AdRequest.Builder builder = new AdRequest.Builder();
		// The simulator is always a test device; the listed devices are added only when
		// testDevicesEnabled is set.
		builder.AddTestDevice(AdRequest.TestDeviceSimulator);
		if (testDevicesEnabled) {
			foreach (string device in testDevices) {
				builder.AddTestDevice(device);
			}
		}
		foreach (string keyword in keywords) {
			builder.AddKeyword(keyword);
		}
		return builder.Build();
	}

	/// <summary>
	/// Loads a new interstitial after each close so the next ShowInterstitial has one ready.
	/// </summary>
	private void OnInterstitialClosed(object sender, EventArgs e) {
		CreateInterstitial();
	}

	private void OnOrientationChanged(bool landscape) {
		CreateBanner();
	}
}
