/*
 * Spins the object about its own Y axis by Speed degrees every frame.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {

    [SerializeField]
    float Speed;

	
	void Update () {
        transform.Rotate(0f, Speed, 0f);
	}
}
