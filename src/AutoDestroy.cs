/*
 * Destroys its own GameObject shitTime seconds after Start runs.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	public float shitTime;
		
		void Start () {
				Destroy(this.gameObject, shitTime);
		}
}
