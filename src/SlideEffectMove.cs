/*
 * Counts timeChange down; on reaching zero, once only, it tweens the object from its current
 * position to that position plus moveV.
 */
using UnityEngine;

public class SlideEffectMove : MonoBehaviour {
	[SerializeField]
	private float timeChange;

	public Vector3 moveV;

	private bool isChange;

	private void Update() {
		this.timeChange -= Time.deltaTime;
		if (this.timeChange <= 0f && !this.isChange) {
			this.isChange = true;
			TweenPosition tween = base.GetComponent<TweenPosition>();
			tween.from = base.transform.position;
			tween.to = tween.from + moveV;

			tween.PlayForward();
		}
	}
}
