/*
 * Base for pickups. On Awake it launches the object with an upward force and a random sideways
 * push. It freezes the object when it touches Terrain, and passes every trigger contact on to
 * OnTrigger.
 */
using UnityEngine;

public class TouchPlayerAble : MonoBehaviour
{
    void Awake()
    {
        // Upward force of 700 with a random X between -150 and 150; this needs a Rigidbody on the
        // object.
        GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-150f, 150f), 700, 0));
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Terrain"))
        {
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Rigidbody>().isKinematic = true;
        }

        // Called for every contact, Terrain included, so overrides must check the tag themselves.
        OnTrigger(collider);
    }

    public virtual void OnTrigger(Collider other)
    {

    }
}
