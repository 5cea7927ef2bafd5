/*
 * Receives trigger-enter events on this object's collider and takes no action on them.
 */
using UnityEngine;

public class ShootPosManager : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
	}
}
