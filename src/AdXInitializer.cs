/*
 * Reports an app open to AdX tracking with the configured client and iTunes IDs on Awake.
 */
using UnityEngine;

public class AdXInitializer : MonoBehaviour {

	[SerializeField]
	private string clientID;

	[SerializeField]
	private string iTunesID;

	private void Awake() {
		AdXTracking.reportAppOpen(clientID, iTunesID);
	}
}
