/*
 * Loads an effect prefab at Start. On touching a Terrain-tagged collider it destroys itself and
 * spawns that effect 6 units higher, which is removed after 12 seconds.
 */
using UnityEngine;

public class HananoSkillController : MonoBehaviour {
	private GameObject prefab;

	private void Start() {
		this.prefab = Resources.Load<GameObject>("Prefabs/Hanano/skills/HananoSkillEffect3");
	}

	private void OnTriggerEnter(Collider other) {
		if (other.tag == "Terrain") {
			// Destroy takes effect at the end of the frame, so the transform is still readable
			// below.
			Destroy(base.gameObject);
			GameObject effect = Object.Instantiate<GameObject>(this.prefab, base.transform.position + new Vector3(0f, 6f, 0f), Quaternion.identity);
			if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null) {
				effect.transform.parent = UIManager.effectRoot.transform;
			}
			Destroy(effect, 12f);
		}
	}
}
