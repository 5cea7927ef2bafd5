/*
 * RandomShowEffect picks one of three slide-effect prefabs, faces it by the player's direction and
 * places it beside the current player. The sideways offset comes from GetSlideWhere, a table keyed
 * by prefab index and player name. It then plays the prefab's TweenScale, resets the child Quad's
 * fade to opaque, and destroys the effect after 1.5 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomSlideEffect : MonoBehaviour {
	/// <summary>
	/// Must hold at least three prefabs; only indices 0 to 2 are used.
	/// </summary>
	public List<GameObject> effects = new List<GameObject>();

	private void Start() {
	}

	private void Update() {
	}

	/// <summary>
	/// Returns a sideways x offset: positive when facing left and negative otherwise. For example,
	/// rand 1, Hanano, facing right gives (-1.7, 0, 0).
	/// </summary>
	private Vector3 GetSlideWhere(int rand, PlayerDirection dir) {
		Vector3 offset = Vector3.zero;
		// Lilith and Nana use 1.5 at every index; Kelly and Hanano vary by index.
		if (rand == 0) {
			if (PlayerControllerBase.curPlayer.MName.Equals("Kelly")) {				
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1f, 0f, 0f);
				} else {
					offset = new Vector3 (-1f, 0f, 0f);
				}
			} else if (PlayerControllerBase.curPlayer.MName.Equals("Hanano")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.8f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.8f, 0f, 0f);
				}
			} else if (PlayerControllerBase.curPlayer.MName.Equals("Lilith")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.5f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.5f, 0f, 0f);
				}
			} else if (PlayerControllerBase.curPlayer.MName.Equals("Nana")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.5f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.5f, 0f, 0f);
				}
			}
		} else if (rand == 1) {
			if (PlayerControllerBase.curPlayer.MName.Equals("Kelly")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.2f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.2f, 0f, 0f);
				}
			} else if (PlayerControllerBase.curPlayer.MName.Equals("Hanano")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.7f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.7f, 0f, 0f);
				}
			} else if (PlayerControllerBase.curPlayer.MName.Equals("Lilith")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.5f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.5f, 0f, 0f);
				}
			}else if (PlayerControllerBase.curPlayer.MName.Equals("Nana")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.5f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.5f, 0f, 0f);
				}
			}
		} else if (rand == 2) {
			if (PlayerControllerBase.curPlayer.MName.Equals("Kelly")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1f, 0f, 0f);
				} else {
					offset = new Vector3 (-1f, 0f, 0f);
				}
			} else if (PlayerControllerBase.curPlayer.MName.Equals("Hanano")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.7f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.7f, 0f, 0f);
				}
			} else if (PlayerControllerBase.curPlayer.MName.Equals("Lilith")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.5f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.5f, 0f, 0f);
				}
			}else if (PlayerControllerBase.curPlayer.MName.Equals("Nana")) {
				if (dir == PlayerDirection.left) {
					offset = new Vector3 (1.5f, 0f, 0f);
				} else {
					offset = new Vector3 (-1.5f, 0f, 0f);
				}
			}
		}
		// Zero when the name is not listed or rand is outside 0 to 2.
		return offset;
	}

	public void RandomShowEffect() {
		// The integer Range excludes its upper bound, so rand is 0, 1 or 2.
		int rand = UnityEngine.Random.Range(0, 3);
		GameObject effect = UnityEngine.Object.Instantiate<GameObject>(this.effects[rand], Vector3.zero, Quaternion.identity);
		PlayerDirection curDir = PlayerControllerBase.curPlayer.getDir();

		float angle = 0f;
		Vector3 addPos = GetSlideWhere(rand,curDir);
		if (curDir == PlayerDirection.left) {
			// A turn of 180 about y mirrors the effect for a left-facing player.
			angle = 180f;
		}
		effect.transform.localRotation = Quaternion.Euler(new Vector3(0f, angle, 0f));
		effect.transform.position = PlayerControllerBase.curPlayer.transform.position + addPos;
		// The prefab must have a TweenScale on its root and a child named Quad with AlphatoZero1.
		effect.GetComponent<TweenScale>().PlayForward();
		// Starts the fade fully opaque, whatever alpha the prefab holds.
		effect.transform.Find("Quad").GetComponent<AlphatoZero1>().alpha = 1f;
		Destroy(effect, 1.5f);
	}
}
