/*
 * A weapon pickup that, on touching a Player-tagged collider, gives LevelManager.PickUpWeapon a
 * WeaponData built from its public fields and destroys itself.
 */
using UnityEngine;

public class DropWeapon : TouchPlayerAble
{
    public Player_Type_Enum PlayerType;  //武器上面会写职业是什么
    public int WeaponId = 7;
    public float PackTime = 20;
    public float UseTime = 20;

    public override void OnTrigger(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            WeaponData wp = new WeaponData(PlayerType, WeaponId, UseTime, PackTime);
            LevelManager.Instance.PickUpWeapon(wp);
            Destroy(gameObject);
        }
    }
}
