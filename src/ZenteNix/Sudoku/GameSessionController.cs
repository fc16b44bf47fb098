/*
 * Runs one Sudoku play session: BeginGame binds a player's in-progress game to the gameplay
 * controller, and Update then adds elapsed time to it while the session is unpaused and
 * unfinished. Handlers wired in Awake forward gameplay and pause-menu events through the public
 * Action properties, add penalty time, record seen flags and show one-time tip dialogs. One paused
 * flag, set by both the pause menu and the dialogs, gates the timer.
 */
using System;

namespace ZenteNix.Sudoku
{
	public class GameSessionController : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private GameplayController gameplayController;
		[UnityEngine.SerializeField]
		private TextFormatter difficultyText;
		[UnityEngine.SerializeField]
		private TimerTextFormatter timerText;
		[UnityEngine.SerializeField]
		private Button pauseButton;
		[UnityEngine.SerializeField]
		private Button quitButton;
		[UnityEngine.SerializeField]
		private PauseMenuView pauseOverlay;
		[UnityEngine.SerializeField]
		private TextFormatter seedText;
		[UnityEngine.SerializeField]
		private SoundBank soundBank;
		[UnityEngine.SerializeField]
		private ScreenOrientationListener orientationListener;
		[UnityEngine.SerializeField]
		private FtueDialogView introDialog;
		[UnityEngine.SerializeField]
		private FtueDialogView highlightingDialog;
		[UnityEngine.SerializeField]
		private FtueDialogView annotationsDialog;

		private Player player;
		/// <summary>
		/// Starts true so Update skips its timer step, and never touches the still-null player,
		/// until BeginGame runs.
		/// </summary>
		private bool paused = true;

		public GameSessionController()
		{
			// Each event starts with an empty handler so the controller can invoke it directly
			// without a null check; subscribers add to it with +=.
			this.Completed += (_) => { };
			this.Quit += (_) => { };
			this.SoundToggled += (_) => { };
			this.LefthandedToggled += (_) => { };
			this.AnnotationsOpenStateChanged += (_) => { };
			this.StateModified += (_) => { };
		}

		public Action<GameSessionController> Completed { get; set; }
		public Action<GameSessionController> Quit { get; set; }
		public Action<GameSessionController> SoundToggled { get; set; }
		public Action<GameSessionController> LefthandedToggled { get; set; }
		public Action<GameSessionController> AnnotationsOpenStateChanged { get; set; }
		public Action<GameSessionController> StateModified { get; set; }

		public Player Player { get { return this.player; } }

		public bool SoundEnabled
		{
			get { return this.pauseOverlay.SoundEnabled; }
			set { this.pauseOverlay.SoundEnabled = value; }
		}

		public bool Lefthanded
		{
			get { return this.pauseOverlay.Lefthanded; }
			set
			{
				this.pauseOverlay.Lefthanded = value;
				this.orientationListener.Lefthanded = value;
			}
		}

		public bool AnnotationsOpen
		{
			get { return this.gameplayController.AnnotationsOpen; }
			set { this.gameplayController.AnnotationsOpen = value; }
		}

		public void BeginGame(Player player)
		{
			this.player = player;

			this.pauseOverlay.Player = player;

			GameState game = player.GameInProgress;
			this.gameplayController.Grid = game.Grid;
			this.gameplayController.Reset();
			this.difficultyText.SetText(game.Difficulty.ToString());

			// Unpauses the timer, unless the intro dialog below pauses it again until the dialog
			// is hidden.
			this.paused = false;

			// Show a dialog to the player if this is the first time they've played.
			if (!player.SeenFlags.HasSeen("ftueDialogIntro")
				&& this.introDialog != null)
			{
				this.paused = true;
				// When the dialog closes, its flag is recorded so it is not shown again, timing
				// resumes, and StateModified tells listeners the player's data changed.
				this.introDialog.Hidden += (dialogSequence) =>
				{
					player.SeenFlags.MarkSeen("ftueDialogIntro");
					this.paused = false;

					this.StateModified(this);
				};
				this.introDialog.Show();
			}

			this.seedText.SetText(game.Difficulty, game.Seed);
			this.timerText.SetTime(player.GameInProgress.TotalTime);
		}

		private void Awake()
		{
			this.gameplayController.Completed += OnGameplayCompleted;
			this.gameplayController.GuessedCorrectly += OnGuessedCorrectly;
			this.gameplayController.GuessedIncorrectly += OnGuessedIncorrectly;
			this.gameplayController.AnnotationsOpenStateChanged += OnAnnotationsOpenStateChanged;
			this.gameplayController.HighlightedDigitChanged += OnHighlightedDigitChanged;
			this.gameplayController.StateModified += OnStateModified;

			this.pauseButton.Touched += OnPauseButtonTouched;

			this.pauseOverlay.SoundToggled += OnSoundToggled;
			this.pauseOverlay.LefthandedToggled += OnLefthandedToggled;
			this.pauseOverlay.QuitSelected += OnQuitSelected;
			this.pauseOverlay.CloseSelected += OnResumeSelected;
		}

		private void Update()
		{
			// Timing needs an unpaused, unfinished game in progress; at 60 frames per second each
			// frame adds about 0.0167 seconds.
			if (!this.paused && !this.gameplayController.IsCompleted && this.player.GameInProgress != null)
			{
				this.player.GameInProgress.TotalTime += UnityEngine.Time.deltaTime;
				this.timerText.SetTime(this.player.GameInProgress.TotalTime);
			}
		}

		private void OnGameplayCompleted()
		{
			this.Completed(this);
		}

		private void OnGuessedCorrectly(GameplayController sender)
		{
			this.player.GameInProgress.NumCorrectGuesses++;

			// Tips appear only on exactly the third correct guess: the highlighting tip if the
			// player has neither highlighted a digit nor seen that tip, otherwise the annotations
			// tip once completedFtueRound is set and annotations were never opened nor that tip
			// seen.
			if (this.player.GameInProgress.NumCorrectGuesses == 3
				&& this.highlightingDialog != null
				&& !this.player.SeenFlags.HasSeen("highlightedDigit")
				&& !this.player.SeenFlags.HasSeen("ftueDialogHighlightDigit"))
			{
				this.paused = true;
				this.highlightingDialog.Hidden += (dialog) =>
				{
					this.player.SeenFlags.MarkSeen("ftueDialogHighlightDigit");
					this.paused = false;
				};
				this.highlightingDialog.Show();
			}
			else if (this.player.GameInProgress.NumCorrectGuesses == 3
				&& this.annotationsDialog != null
				&& this.player.SeenFlags.HasSeen("completedFtueRound")
				&& !this.player.SeenFlags.HasSeen("openedAnnotations")
				&& !this.player.SeenFlags.HasSeen("ftueDialogAnnotations"))
			{
				this.paused = true;
				this.annotationsDialog.Hidden += (dialog) =>
				{
					this.player.SeenFlags.MarkSeen("ftueDialogAnnotations");
					this.paused = false;
				};
				this.annotationsDialog.Show();
			}
		}

		private void OnGuessedIncorrectly(GameplayController sender, float addedTime)
		{
			// Penalty time from a wrong guess is added to the game's total, and the same amount
			// goes to the feedback effect.
			this.player.GameInProgress.TotalTime += addedTime;
			sender.PlayIncorrectFeedback(addedTime);
		}

		private void OnAnnotationsOpenStateChanged(GameplayController sender)
		{
			// Recording this flag stops the annotations tip in OnGuessedCorrectly from showing
			// later.
			if (!this.player.SeenFlags.HasSeen("openedAnnotations"))
			{
				this.player.SeenFlags.MarkSeen("openedAnnotations");
			}

			this.AnnotationsOpenStateChanged(this);
		}

		private void OnHighlightedDigitChanged(GameplayController sender)
		{
			// A value of -1 counts as no highlight; any real highlight sets the flag that
			// suppresses the highlighting tip.
			if (sender.HighlightedDigit != -1 && !this.player.SeenFlags.HasSeen("highlightedDigit"))
			{
				this.player.SeenFlags.MarkSeen("highlightedDigit");
			}
		}

		private void OnPauseButtonTouched(Button sender)
		{
			this.soundBank.Play("ui_tap");
			this.TogglePause();
		}

		private void OnSoundToggled(PauseMenuView sender)
		{
			this.SoundToggled(this);
		}

		private void OnLefthandedToggled(PauseMenuView sender)
		{
			// The overlay has already changed its own value, so reading Lefthanded copies it into
			// the orientation listener.
			this.orientationListener.Lefthanded = this.Lefthanded;
			this.LefthandedToggled(this);
		}

		private void OnQuitSelected(PauseMenuView sender)
		{
			// Hides the overlay before raising Quit; paused stays true, so the timer remains
			// stopped.
			this.pauseOverlay.gameObject.SetActive(false);
			this.Quit(this);
		}

		private void OnResumeSelected(PauseMenuView sender)
		{
			this.TogglePause();
		}

		private void OnStateModified(GameplayController sender)
		{
			this.StateModified(this);
		}

		private void TogglePause()
		{
			// Flips the pause state and keeps the gameplay controller and overlay visibility in
			// step; the overlay is refreshed only when it appears.
			this.paused = !this.paused;
			this.gameplayController.Paused = this.paused;
			this.pauseOverlay.gameObject.SetActive(this.paused);

			if (this.paused)
			{
				this.pauseOverlay.Refresh();
			}
		}
	}
}
