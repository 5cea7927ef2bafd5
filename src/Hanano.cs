/*
 * Character controller with two static helpers and two skill-effect methods. The helpers spawn the
 * character prefab under an NGUI parent for UI display: they set the shared isShowByUI flag,
 * remove the Rigidbody, load bullet prefabs numbered from weaponId + 1, switch the weapon and
 * start a skill loop. SkillEvent1 and SkillEvent2 spawn an effect that faces the character's
 * direction and remove it after three seconds. While isShowByUI is set and an effect root exists,
 * the effects are placed under that root.
 */
using UnityEngine;

public class Hanano : PlayerController
{
    public static GameObject ShowSkill1OnUI(GameObject parent, int weaponId)
    {
        // NGUITools.AddChild instantiates the prefab as a child of parent.
        GameObject hanano = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Hanano/Hanano"));
        // This static flag is shared by all player controllers, and these helpers set it but never
        // clear it. Later skill effects are placed under the UI effect root while it stays true.
        PlayerControllerBase.isShowByUI = true;
        Hanano hn = hanano.GetComponent<Hanano>();
        hn.name = "Hanano";
        // A yaw of 90 turns the model to face positive X.
        hn.transform.localEulerAngles = new Vector3(0, 90, 0);
        // Removing the Rigidbody stops physics from moving the displayed character. Destroy takes
        // effect at the end of the frame.
        Destroy(hn.GetComponent<Rigidbody>());
        // Prefab names are numbered from 1, so weaponId 0 loads HananoNormalBullet1 and
        // HananoFinalBullet1.
        hn.normalBulletPrefab = Resources.Load("Prefabs/Hanano/bullets/HananoNormalBullet" + (weaponId + 1)) as GameObject;
        hn.finalBulletPrefab = Resources.Load("Prefabs/Hanano/bullets/HananoFinalBullet" + (weaponId + 1)) as GameObject;

        hn.ChangeWeapon(weaponId);
        hn.ShowSkillLoop1();
        return hanano;
    }

    /// <summary>
    /// Same setup as ShowSkill1OnUI, but it starts the second skill loop.
    /// </summary>
    public static GameObject ShowSkill2OnUI(GameObject parent, int weaponId)
    {
        GameObject hanano = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Hanano/Hanano"));
        PlayerControllerBase.isShowByUI = true;
        Hanano hn = hanano.GetComponent<Hanano>();
        hn.name = "Hanano";
        hn.transform.localEulerAngles = new Vector3(0, 90, 0);
        Destroy(hn.GetComponent<Rigidbody>());

        hn.normalBulletPrefab = Resources.Load("Prefabs/Hanano/bullets/HananoNormalBullet" + (weaponId + 1)) as GameObject;
        hn.finalBulletPrefab = Resources.Load("Prefabs/Hanano/bullets/HananoFinalBullet" + (weaponId + 1)) as GameObject;

        hn.ChangeWeapon(weaponId);
        hn.ShowSkillLoop2();
        return hanano;
    }


    public void SkillEvent1()
    {
        // The camera shakes only when UIManager.IsGame is true.
        if (UIManager.IsGame)
        {
            CameraFollowNew.Instance.Shake();
        }

		// Facing left gives a yaw of 180, and any other facing gives 0, so the effect points the
		// way the character faces.
		float tempangle = 0;
		PlayerDirection tempDir = getDir();	
		if (tempDir == PlayerDirection.left)
		{
			tempangle = 180f;
		}
		else 
		{
			tempangle = 0;
		}

        GameObject effectPrefab = Resources.Load<GameObject>("Prefabs/Hanano/skills/HananoSkillEffect1");
        // The offset is added in world space and is not rotated, so it stays the same whichever
        // way the character faces.
        GameObject go = GameObject.Instantiate(effectPrefab, transform.position + new Vector3(0.58f, 2.2f, -0.23f), Quaternion.Euler(0, tempangle, 0));
        // Without an effect root, or outside UI display, the effect stays at the scene root.
        if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
        {
            go.transform.parent = UIManager.effectRoot.transform;
        }
        // Removes the effect three seconds after it spawns.
        Destroy(go, 3f);
    }

    public void SkillEvent2()
    {
        float tempangle = 0;
        PlayerDirection tempDir = getDir();
        if (tempDir == PlayerDirection.left)
        {
            tempangle = 180f;
        }
        else
        {
            tempangle = 0;
        }

        GameObject effectPrefab = Resources.Load<GameObject>("Prefabs/Hanano/skills/HananoSkillEffect2");
        // Unlike SkillEvent1, this spawns exactly at the character's position and does not shake
        // the camera.
        GameObject go = GameObject.Instantiate(effectPrefab, transform.position + new Vector3(0f, 0f, 0f), Quaternion.Euler(0, tempangle, 0));
        if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
        {
            go.transform.parent = UIManager.effectRoot.transform;
        }
        Destroy(go, 3f);
    }
}
