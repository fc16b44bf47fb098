using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    /// <summary>
    /// A component that handles displaying of the main menu.
    /// </summary>
    public class MainMenuView : MonoBehaviour
    {
        [SerializeField]
        private DifficultyTile[] difficultyTiles;
        [SerializeField]
        private HowToPlayButtonResponder howToPlayButton;
        [SerializeField]
        private SoundBank soundBank;

        /// <summary>
        /// Set by selecting a tile or pressing Play. Until then it holds the enum's default value.
        /// </summary>
        private Difficulty chosenDifficulty;
        private Player player;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainMenuView"/> class.
        /// </summary>
        public MainMenuView()
        {
            // A no-op subscriber lets RequestedStart be invoked without a null check.
            RequestedStart += _ => { };
        }

        #region Properties

        /// <summary>
        /// Gets the chosen difficulty.
        /// </summary>
        public Difficulty ChosenDifficulty
        {
            get { return this.chosenDifficulty; }
        }

        /// <summary>
        /// Gets or sets the loaded player.
        /// </summary>
        public Player Player
        {
            get { return this.player; }
            set
            {
                this.player = value;
                foreach (var tile in difficultyTiles)
                {
                    // StatsByDifficulty is indexed by the enum's integer value. It needs an entry
                    // for every difficulty used by a tile.
                    tile.Stats = value.StatsByDifficulty[(int)tile.Difficulty];
                    // Select raises Selected, which deselects the other tiles and sets
                    // chosenDifficulty. This relies on Awake having already subscribed.
                    if (tile.Difficulty == player.LastPlayedDifficulty)
                    {
                        tile.Select();
                    }
                }

                if (howToPlayButton != null)
                {
                    // The how-to-play button gets the same player as the tiles.
                    howToPlayButton.Player = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the requested start.
        /// </summary>
        public Action<MainMenuView> RequestedStart { get; set; }

        #endregion

        /// <summary>
        /// Refreshes the difficulty tiles.
        /// </summary>
        public void Refresh()
        {
            foreach (var tile in difficultyTiles)
            {
                tile.Refresh();
            }
        }

        /// <summary>
        /// Called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            foreach (var tile in difficultyTiles)
            {
                tile.Selected += OnDifficultyTileSelected;
                tile.PlaySelected += OnPlaySelected;
            }

            howToPlayButton.Touched += OnHowToPlayButtonTouched;
        }

        /// <summary>
        /// Called when [difficulty tile selected].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnDifficultyTileSelected(DifficultyTile sender)
        {
            // Recorded before the others are deselected, so ChosenDifficulty always matches the
            // last tile selected.
            this.chosenDifficulty = sender.Difficulty;

            foreach (var tile in difficultyTiles)
            {
                if (tile != sender)
                {
                    tile.Deselect();
                    tile.Contract();
                }
            }
        }

        /// <summary>
        /// Called when [play selected].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnPlaySelected(DifficultyTile sender)
        {
            // Set before RequestedStart so listeners can read the tile's difficulty from
            // ChosenDifficulty.
            this.chosenDifficulty = sender.Difficulty;
            RequestedStart(this);
        }

        /// <summary>
        /// Called when [how to play button touched].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnHowToPlayButtonTouched(HowToPlayButtonResponder sender)
        {
            // A tap plays sound and is reported to Metrics. No other menu state changes.
            soundBank.Play("ui_tap");
            Metrics.ReportHelpAccessed();
        }
    }
}
