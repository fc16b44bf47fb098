using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    /// <summary>
    /// Select, Expand and Contract drive this Animator's "Selected" and "Expanded" parameters.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class DifficultyTile : MonoBehaviour
    {
        [SerializeField]
        private Difficulty difficulty;
        [SerializeField]
        private Button selectionButton;
        [SerializeField]
        private Button playButton;
        [SerializeField]
        private Button moreInfoButton;
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private Button achievementsButton;
        [SerializeField]
        private Button leaderboardsButton;
        [SerializeField]
        private TextFormatter[] bestTimeTexts;
        [SerializeField]
        private TextFormatter averageTimeText;
        [SerializeField]
        private TextFormatter puzzlesCompletedText;
        [SerializeField]
        private TextFormatter perfectPuzzleText;
        [SerializeField]
        private TextFormatter timePlayedText;
        [SerializeField]
        private SoundBank soundBank;

        /// <summary>
        /// Null until Stats is set. Until then Refresh leaves every text as it is.
        /// </summary>
        private DifficultyStats stats;
        private Animator animator;

        /// <summary>
        /// Initializes a new instance of the <see cref="DifficultyTile"/> class.
        /// </summary>
        public DifficultyTile()
        {
            // No-op handlers let these actions be invoked without null checks. Listeners add
            // theirs with +=.
            Selected += _ => { };
            Deselected += _ => { };
            PlaySelected += _ => { };
        }

        #region Properties

        /// <summary>
        /// Gets the difficulty.
        /// </summary>
        public Difficulty Difficulty
        {
            get { return this.difficulty; }
        }

        /// <summary>
        /// Gets or sets the selected action.
        /// </summary>
        public Action<DifficultyTile> Selected { get; set; }

        /// <summary>
        /// Gets or sets the deselected action.
        /// </summary>
        public Action<DifficultyTile> Deselected { get; set; }

        /// <summary>
        /// Gets or sets the play selected action.
        /// </summary>
        public Action<DifficultyTile> PlaySelected { get; set; }

        /// <summary>
        /// Gets or sets the stats.
        /// </summary>
        public DifficultyStats Stats
        {
            get
            {
                return this.stats;
            }
            set
            {
                // Refresh runs on every assignment, even of the same object.
                this.stats = value;
                Refresh();
            }
        }

        #endregion

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            if (stats != null)
            {
                // Every label in the array shows the same best time.
                foreach(var timeText in bestTimeTexts)
                {
                    timeText.SetText(this.stats.BestTime);
                }

                averageTimeText.SetText(this.stats.AverageTime);
                puzzlesCompletedText.SetText(this.stats.TotalCompleted);
                perfectPuzzleText.SetText(this.stats.TotalPerfects);
                timePlayedText.SetText(this.stats.TotalTime);
            }
        }

        /// <summary>
        /// Selects this instance.
        /// </summary>
        public void Select()
        {
            this.animator.SetBool("Selected", true);
            // Raising Selected lets MainMenuView deselect every other tile and record this
            // difficulty.
            Selected(this);
        }

        /// <summary>
        /// Deselects this instance.
        /// </summary>
        public void Deselect()
        {
            // Contract first so a deselected tile never stays expanded.
            this.Contract();
            this.animator.SetBool("Selected", false);
            Deselected(this);
        }

        /// <summary>
        /// Expands this instance.
        /// </summary>
        public void Expand()
        {
            this.animator.SetBool("Expanded", true);
            // This sets the animator's selected flag but does not raise Selected. Other tiles stay
            // as they are and the chosen difficulty does not change.
            this.animator.SetBool("Selected", true);
        }

        /// <summary>
        /// Contracts this instance.
        /// </summary>
        public void Contract()
        {
            this.animator.SetBool("Expanded", false);
        }

        /// <summary>
        /// Called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // Every button must be assigned in the Inspector, or Awake throws before later buttons
            // are wired. Handlers are never removed.
            this.animator = GetComponent<Animator>();

            this.selectionButton.Touched += OnSelectionButtonTouched;
            this.playButton.Touched += OnPlayButtonTouched;
            this.moreInfoButton.Touched += OnMoreInfoButtonTouched;
            this.backButton.Touched += OnBackButtonTouched;

            this.achievementsButton.Touched += OnAchievementsButtonTouched;
            this.leaderboardsButton.Touched += OnLeaderboardsButtonTouched;
        }

        /// <summary>
        /// Called when [selection button touched].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnSelectionButtonTouched(Button sender)
        {
            soundBank.Play("ui_tap");
            Select();
        }

        /// <summary>
        /// Called when [play button touched].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnPlayButtonTouched(Button sender)
        {
            // MainMenuView handles this by recording the difficulty and raising RequestedStart. No
            // tap sound is played here.
            PlaySelected(this);
        }

        /// <summary>
        /// Called when [more info button touched].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnMoreInfoButtonTouched(Button sender)
        {
            soundBank.Play("ui_tap");
            Expand();
        }

        /// <summary>
        /// Called when [back button touched].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnBackButtonTouched(Button sender)
        {
            soundBank.Play("ui_tap");
            Contract();
        }

        /// <summary>
        /// Called when [achievements button touched].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnAchievementsButtonTouched(Button sender)
        {
            soundBank.Play("ui_tap");
            Metagame.Instance.ShowAchievements();
        }

        /// <summary>
        /// Called when [leaderboards button touched].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnLeaderboardsButtonTouched(Button sender)
        {
            soundBank.Play("ui_tap");
            // The leaderboard is chosen by this tile's difficulty.
            Metagame.Instance.ShowLeaderboard(Metagame.GetLeaderboardIdForDifficulty(this.difficulty));
        }
    }
}
