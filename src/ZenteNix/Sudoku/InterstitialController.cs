/*
 * Shows an interstitial ad when a session is quit or the results view completes. Initialize
 * subscribes to both events and stores the local player. It reports Initialized after the ad
 * controller initialises, or at once if none is set. The first trigger only marks ads as viewable;
 * later triggers show an ad once the cooldown since the last recorded ad time has passed, or
 * whenever the cooldown is disabled.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class InterstitialController : MonoBehaviour, IStartupInitializable
    {
        [SerializeField]
        private AdMobController adMobController;

        [SerializeField]
        private GameSessionController sessionController;

        [SerializeField]
        private GameResultsView gameResultsView;

        [SerializeField]
        private bool useTimedCooldown = true;

        [SerializeField]
        private int adCooldownSeconds = 300;

        private Player localPlayer;

        public Action<IStartupInitializable> Initialized { get; set; }

        public void Initialize(StartupController startupController)
        {
            sessionController.Quit += OnSessionQuit;
            gameResultsView.Completed += OnGameResultsCompleted;
            localPlayer = startupController.LocalPlayer;

            if (adMobController != null)
            {
                adMobController.Initialized += OnAdMobInitialized;
                adMobController.Initialize(startupController);
            }
            else
            {
                this.Initialized(this);
            }
        }
        
        private void OnAdMobInitialized(IStartupInitializable sender)
        {
            // Unsubscribes so that a later Initialized from the ad controller is not reported
            // again.
            sender.Initialized -= OnAdMobInitialized;
            this.Initialized(this);
        }

        private void OnSessionQuit(GameSessionController sender)
        {
            PlayCompleteInterstitial(localPlayer);
        }

        private void OnGameResultsCompleted(GameResultsView sender)
        {
            PlayCompleteInterstitial(localPlayer);
        }

        private void PlayCompleteInterstitial(Player player)
        {
            // The first trigger for a player only sets this flag, so no ad appears on their first
            // finish or quit.
            if (!player.SeenFlags.HasSeen("adsViewable"))
            {
                player.SeenFlags.MarkSeen("adsViewable");
                return;
            }

            var span = player.SeenFlags.TimeSince("lastAdTime");
            
            if (adMobController != null)
            {
                if (!useTimedCooldown || span.TotalSeconds > adCooldownSeconds)
                {
                    // The time is stamped before showing, so the cooldown counts from this ad.
                    player.SeenFlags.MarkSeen("lastAdTime");
                    adMobController.ShowInterstitial();
                }
            }
        }
    }

}
