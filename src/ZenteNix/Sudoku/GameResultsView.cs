/*
 * Fills the end-of-game screen from the player's game in progress: difficulty name, this run's
 * time, best time for that difficulty, and badges. Refresh starts the ShowBadges coroutine, which
 * reveals the new-best and flawless badges in turn, with badgeShowDelay before each one. The
 * restart button stops the audio source, plays a tap and raises Completed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class GameResultsView : MonoBehaviour
    {
        [SerializeField]
        private TextFormatter difficultyText;
        [SerializeField]
        private TimerTextFormatter thisTimeText;
        [SerializeField]
        private TextMesh bestTimeLabel;
        [SerializeField]
        private TimerTextFormatter bestTimeText;
        [SerializeField]
        private Button restartButton;
        [SerializeField]
        private GameObject newBestTime;
        [SerializeField]
        private GameObject perfectPuzzle;
        [SerializeField]
        private SoundBank soundBank;
        [SerializeField]
        private float badgeShowDelay;

        private Player player;

        public GameResultsView()
        {
            Completed += delegate {};
        }

        public Player Player
        {
            get
            {
                return player;
            }
            set
            {
                player = value;
            }
        }

        public Action<GameResultsView> Completed { get; set; }

        public void Refresh()
        {
            // With no player or game, nothing changes and the previous contents stay on screen.
            if (player != null && player.GameInProgress != null)
            {
                difficultyText.SetText(player.GameInProgress.Difficulty.ToString().ToUpper());

                // Indexed by the Difficulty enum's integer value, so StatsByDifficulty must follow
                // the enum's order.
                var currentDifficultyStats = player.StatsByDifficulty[(int)player.GameInProgress.Difficulty];

                // A new best is a first completion (-1) or a strictly faster time; a tie does not
                // count. The stats are not updated yet, so a new best shows this run's time.
                bool newBestTime = currentDifficultyStats.BestTime == -1 || player.GameInProgress.TotalTime < currentDifficultyStats.BestTime;
                // With a best of 300, a run of 280 shows 280 with the badge; a run of 320 shows
                // 300 without it.
                bestTimeText.SetTime(newBestTime ? player.GameInProgress.TotalTime : currentDifficultyStats.BestTime);

                // Unity starts coroutines only on an active GameObject, so Refresh must run while
                // this view is active.
                StartCoroutine(ShowBadges(newBestTime, player.GameInProgress.Grid.Flawless));

                bestTimeLabel.gameObject.SetActive(true);
                bestTimeText.gameObject.SetActive(true);

                thisTimeText.SetTime(player.GameInProgress.TotalTime);
            }
        }

        private void Awake()
        {
            restartButton.Touched += OnRestartButtonTouched;
        }

        private void OnRestartButtonTouched(Sudoku.Button sender)
        {
            // Stop comes before the tap so that the tap is not cut off by it.
            soundBank.Stop();
            soundBank.Play("ui_tap");
            Completed(this);
        }

        // Shows the badges in order (if any), waiting a bit in between
        private IEnumerator ShowBadges(bool newBestTimevisible, bool perfectPuzzleVisible)
        {
            // Both badges start hidden, so badges from an earlier result do not linger during the
            // delay.
            newBestTime.SetActive(false);
            perfectPuzzle.SetActive(false);

            if (newBestTimevisible)
            {
                yield return new WaitForSeconds(badgeShowDelay);
                newBestTime.SetActive(true);
            }

            // Each badge waits its own delay; with a delay of 0.5 and both badges earned, they
            // appear at 0.5 and 1.0 seconds.
            if (perfectPuzzleVisible)
            {
                yield return new WaitForSeconds(badgeShowDelay);
                perfectPuzzle.SetActive(true);
            }

            yield break;
        }
    }
}
