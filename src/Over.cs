/*
 * Reloads the first scene when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class Over : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		if (other.tag.Equals("Player")) 
		{
			Application.LoadLevel(0);
		}
	}
}
