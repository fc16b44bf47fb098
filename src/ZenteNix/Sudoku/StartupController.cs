/*
 * Runs startup. It loads or creates the local player and applies its sound setting. It then
 * initialises a queue of IStartupInitializable items one at a time, each starting only after the
 * previous one reports Initialized. The order is game services connection, remote player storage,
 * the metagame, then any serialized extra items that implement the interface. StartupComplete
 * fires once the queue is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenteNix.Sudoku
{

    public class StartupController : MonoBehaviour
    {
        private Player localPlayer;
        private RemotePlayerStorage remotePlayer = new RemotePlayerStorage();
        private Queue<IStartupInitializable> startupItems = new Queue<IStartupInitializable>();
        private bool metagameInitialized;
        private bool playerInitialized;

        [SerializeField]
        private List<MonoBehaviour> extraStartupItems = new List<MonoBehaviour>();

        public Action<StartupController> StartupBegun { get; set; }
        public Action<StartupController> StartupComplete { get; set; }

        public Player LocalPlayer
        {
            get { return localPlayer; }
        }

        public RemotePlayerStorage RemotePlayer
        {
            get { return this.remotePlayer; }
        }

        public StartupController()
        {
            StartupBegun += delegate { };
            StartupComplete += delegate { };
        }

        private void Start()
        {
            StartupBegun(this);

            localPlayer = LocalPlayerStorage.Load();
            
            if (localPlayer == null)
            {
                localPlayer = new Player();
            }
            
            // Sound is switched globally through listener volume: 1 when enabled, 0 otherwise.
            AudioListener.volume = localPlayer.PlayerPreferences.SoundEnabled ? 1 : 0;

            startupItems.Enqueue(new GameServicesConnection());
            startupItems.Enqueue(remotePlayer);
            startupItems.Enqueue(Metagame.Instance);
            foreach (var item in extraStartupItems)
            {
                if (item is IStartupInitializable)
                {
                    startupItems.Enqueue(item as IStartupInitializable);
                }
            }

            // A null sender starts the chain without unsubscribing anything.
            OnItemInitialized(null);
        }

        private void OnItemInitialized(IStartupInitializable sender)
        {
            if (sender != null)
            {
                // Unsubscribing means each item advances the queue only once, even if it raises
                // Initialized again.
                sender.Initialized -= OnItemInitialized;
            }

            if (startupItems.Count > 0)
            {
                var item = startupItems.Dequeue();
                item.Initialized += OnItemInitialized;
                item.Initialize(this);
            }
            else
            {
                StartupComplete(this);
            }
        }
    }
}
