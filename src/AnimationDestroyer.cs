/*
 * Destroys its game object once the Animator's first layer finishes its current state, or after
 * one frame if there is no Animator.
 */
using UnityEngine;
using System.Collections;

public class AnimationDestroyer : MonoBehaviour {

	private IEnumerator Start() {
		Animator animator = GetComponent<Animator>();
		while (true) {
			yield return 0;
			if (animator != null) {
				AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
				if (info.normalizedTime >= 1) break;
			} else {
				break;
			}
		}
		Destroy(gameObject);
	}
}
