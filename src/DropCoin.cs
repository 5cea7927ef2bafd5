/*
 * A coin pickup that waits out WaitTime while physics moves it, then homes in on the current
 * player. It adds its coin value to the weapon backpack and destroys itself when a Player-tagged
 * collider touches it.
 */
using UnityEngine;

public class DropCoin : TouchPlayerAble
{
    [SerializeField]
    private int coin;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float WaitTime;
    private Vector3 tempPoint;


    public override void OnTrigger(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            LevelManager.Instance.MWeaponBackpack.AddCoin(coin);
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // Once the countdown reaches zero, WaitTime stays clamped at zero and the coin moves
        // toward the player each frame.
        if (WaitTime <= 0)
        {
            WaitTime = 0f;
            if (PlayerControllerBase.curPlayer != null)
            {
                // Aims one unit above the player's pivot, e.g. a player at (3,0,0) gives a target
                // of (3,1,0).
                tempPoint = PlayerControllerBase.curPlayer.transform.position + Vector3.up;

                Vector3 tempDir = tempPoint - this.transform.position;
                tempDir.Normalize();
                // A normalized direction times speed and deltaTime gives a steady pace of speed
                // world units per second.
                this.transform.Translate(tempDir * Time.deltaTime * speed, Space.World);
            }
        }
        else
        {
            WaitTime -= Time.deltaTime;
            if (WaitTime <= 0)
            {
                // Made kinematic so gravity and the launch force from TouchPlayerAble stop moving
                // the coin while Update translates it.
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }
    }
}
