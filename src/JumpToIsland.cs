/*
 * On each stunt double. PlayerAI.do_summary puts the double where a carried animal stood and
 * starts initialize(target, delay): after the delay the double joins the end-level island and
 * jumps in an arc to the island's local position target, with the player's jump sound. It stays
 * there until EndLevelIslandAI.clear_children sends it home.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class JumpToIsland : MonoBehaviour {

	public float _jumpTime = 0.5f;
	public float _jumpHeight = 120;

	public virtual IEnumerator initialize (Vector3 target, float delay) {
		yield return new WaitForSeconds(delay);

		PlayerAI player = (PlayerAI)GameObject.FindGameObjectWithTag("player_holder").GetComponent(typeof(PlayerAI));
		// Parenting keeps the double's place on screen, and from here it rides along with the
		// island while that is still sliding in.
		transform.parent = player._island.transform;
		player.do_jump_sound();

		Vector3 start = transform.localPosition;
		float t = 0;
		while (t < 1) {
			// Sent home (deactivated) before landing: stop moving it.
			if (!gameObject.active)
				yield break;
			t = Mathf.Clamp01(t + Time.deltaTime / _jumpTime);
			// Straight line from start to target, lifted by a parabola that is 0 at both ends.
			Vector3 pos = Vector3.Lerp(start, target, t);
			pos.y += _jumpHeight * 4 * t * (1 - t);
			transform.localPosition = pos;
			yield return null;
		}
	}
}
