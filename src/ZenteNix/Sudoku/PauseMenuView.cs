/*
 * A pause menu with sound and left-handed toggles, a how-to-play button, quit and close. The
 * SoundEnabled and Lefthanded setters store the value and push it to the toggle buttons. When the
 * user flips a toggle, the handler writes the field directly and raises SoundToggled or
 * LefthandedToggled so listeners can read the new value. Player is passed on to the how-to-play
 * button when one is assigned. Every handler plays a tap sound before acting.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class PauseMenuView : MonoBehaviour
    {
        [SerializeField]
        private ToggleButton soundToggleButton;
        [SerializeField]
        private ToggleButton lefthandedToggleButton;
        [SerializeField]
        private HowToPlayButtonResponder howToPlayButton;
        [SerializeField]
        private Button quitButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private SoundBank soundBank;

        /// <summary>
        /// These mirror the toggles and are kept in step both by the setters and by the toggle
        /// events.
        /// </summary>
        private bool soundEnabled;
        private bool lefthanded;
        private Player player;

        public PauseMenuView()
        {
            SoundToggled += delegate {};
            LefthandedToggled += delegate {};
            QuitSelected += delegate {};
            CloseSelected += delegate {};
        }

        public bool SoundEnabled
        {
            get
            {
                return soundEnabled;
            }
            set
            {
                soundEnabled = value;

                Refresh();
            }
        }

        public bool Lefthanded
        {
            get
            {
                return lefthanded;
            }
            set
            {
                lefthanded = value;

                Refresh();
            }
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

                if (howToPlayButton != null)
                {
                    howToPlayButton.Player = value;
                }
            }
        }

        public Action<PauseMenuView> SoundToggled { get; set; }

        public Action<PauseMenuView> LefthandedToggled { get; set; }

        public Action<PauseMenuView> QuitSelected { get; set; }

        public Action<PauseMenuView> CloseSelected { get; set; }

        public void Refresh()
        {
            soundToggleButton.ToggledState = soundEnabled;
            lefthandedToggleButton.ToggledState = lefthanded;
        }

        private void Awake()
        {
            soundToggleButton.Toggled += OnSoundButtonToggled;
            lefthandedToggleButton.Toggled += OnLefthandedButtonToggled;
            howToPlayButton.Touched += OnHowToPlayButtonTouched;
            quitButton.Touched += OnQuitButtonTouched;
            closeButton.Touched += OnCloseButtonTouched;
        }

        private void OnSoundButtonToggled(ToggleButton sender, bool toggled)
        {
            soundBank.Play("ui_tap");
            // Writes the field rather than SoundEnabled because the toggle already holds the new
            // state, so pushing it back through Refresh is not needed.
            soundEnabled = toggled;

            SoundToggled(this);
        }

        private void OnLefthandedButtonToggled(ToggleButton sender, bool toggled)
        {
            soundBank.Play("ui_tap");
            // Same reasoning as the sound toggle: the field is set directly and listeners read
            // Lefthanded afterwards.
            lefthanded = toggled;

            LefthandedToggled(this);
        }

        private void OnHowToPlayButtonTouched(HowToPlayButtonResponder sender)
        {
            soundBank.Play("ui_tap");
            // Help access is only reported to metrics; no event goes to listeners.
            Metrics.ReportHelpAccessed();
        }

        private void OnQuitButtonTouched(Button sender)
        {
            soundBank.Play("ui_tap");
            QuitSelected(this);
        }

        private void OnCloseButtonTouched(Button sender)
        {
            soundBank.Play("ui_tap");
            CloseSelected(this);
        }
    }
}
