using System;
using System.Collections;
using UnityEngine;

public class NanaSkillArrowCtrl : MonoBehaviour {
	private float delay;

	private bool isStandBy;

	private float angle;

	private float direction;

	private IEnumerator Start() {
		// The z rotation is measured relative to 205 degrees.
		this.angle = base.transform.localEulerAngles.z - 205f;
		// Mathf.Deg2Rad converts degrees to radians. The result is the tangent with the sign of the
		// offset angle, and it sets the sideways drift.
		this.direction = Mathf.Sign(this.angle) * Mathf.Tan(Mathf.Abs(this.angle) * Mathf.Deg2Rad);
		// A random wait of 0 to 1 second staggers when the arrows start falling.
		this.delay = UnityEngine.Random.Range(0f, 1f);
		yield return new WaitForSeconds(this.delay);
		this.isStandBy = true;
		yield break;
	}

	private void Update() {
		if (this.isStandBy) {
			// Moves a fixed step each frame, not scaled by deltaTime.
			base.transform.Translate(new Vector3(this.direction / 2.5f, -0.4f, 0f), Space.World);
		}
	}
}
