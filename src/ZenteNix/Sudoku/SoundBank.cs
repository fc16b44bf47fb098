using System;
using System.Linq;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    /// <summary>
    /// This class defines an <see cref="AudioSource"/> wrapper that plays the clip of the SoundEntry with the given name
    /// when <see cref="Play(string)"/> is called.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundBank : MonoBehaviour
    {
        /// <summary>
        /// One named clip; names are matched exactly and case-sensitively in Play.
        /// </summary>
        [Serializable]
        public class SoundEntry
        {
            [SerializeField]
            private string name;
            [SerializeField]
            private AudioClip clip;

            public string Name
            {
                get
                {
                    return name;
                }
            }

            public AudioClip Clip
            {
                get
                {
                    return clip;
                }
            }
        }

        [SerializeField]
        private SoundEntry[] entries;

        private AudioSource audioSource;

        /// <summary>
        /// This method is called to indicate that a game object has spawned/entered the scene. It's the
        /// earliest entrypoint for execution for this MonoBehaviour.
        /// </summary>
        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        public void Play(string name)
        {
            // With duplicate names the first entry wins; an unknown name gives null and plays
            // nothing.
            var selectedEntry = entries.FirstOrDefault(x => x.Name == name);

            if (selectedEntry != null)
            {
                // PlayOneShot lets several effects overlap on one source; Stop below cuts all of
                // them.
                audioSource.PlayOneShot(selectedEntry.Clip);
            }
        }

        public void Stop()
        {
            audioSource.Stop();
        }
    }
}
