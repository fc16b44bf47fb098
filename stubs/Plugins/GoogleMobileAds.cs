// Stand-in for the Google Mobile Ads SDK: banners and interstitials that print what they are asked.
// A shown interstitial is closed by the player at once, so AdClosed follows Show.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;

        /// <summary>
        /// The position is the game's GoogleMobileAds.Api.AdPosition.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, Enum position)
        {
            this.adUnitId = adUnitId;
            Console.WriteLine("[AdMob] banner " + adUnitId + " at " + position);
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[AdMob] banner loaded " + adUnitId);
        }

        public void Destroy()
        {
            Console.WriteLine("[AdMob] banner destroyed " + adUnitId);
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> AdClosed;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("[AdMob] interstitial loaded " + adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            loaded = false;
            Console.WriteLine("[AdMob] interstitial shown " + adUnitId);
            if (AdClosed != null)
            {
                AdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
        }
    }
}
