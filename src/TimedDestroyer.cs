/*
 * Destroys its game object after the serialized delay in seconds.
 */
using UnityEngine;
using System.Collections;

public class TimedDestroyer : MonoBehaviour {

	[SerializeField]
	private float delaySeconds;

	private IEnumerator Start() {
		yield return new WaitForSeconds(delaySeconds);
		Destroy(gameObject);
	}
}
