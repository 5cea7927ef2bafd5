using UnityEngine;

public class AutoRelaseSelf : MonoBehaviour {

    public float lifeTime = 2.00f;
    // Use this for initialization
    void Start () {
        // Object is destroyed lifeTime seconds after it starts.
        Destroy(this.gameObject, lifeTime);
    }
}
