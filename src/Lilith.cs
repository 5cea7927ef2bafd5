/*
 * Spawns Lilith as a UI preview running one of two skill loops, and drives three skill steps that
 * mix effects with physics changes. SkillEvent1 locks the body to vertical movement and lifts it,
 * and SkillEvent3 releases the X lock again, so the two must run in that order for horizontal
 * movement to return. The preview builders set the shared static preview flag, strip physics and
 * load the weapon's one-based bullet prefabs.
 */
using UnityEngine;

public class Lilith : PlayerController {

	public static GameObject ShowSkill1OnUI(GameObject parent, int weaponId) {
		GameObject go = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/Lilith/Lilith"));
		PlayerControllerBase.isShowByUI = true;
		Lilith ac = go.GetComponent<Lilith> ();
		ac.name = "Lilith";
		ac.transform.localEulerAngles = new Vector3 (0, 90, 0);
		Destroy (ac.GetComponent<Rigidbody> ());
		ac.normalBulletPrefab=Resources.Load ("Prefabs/Lilith/bullets/LilithNormalBullet" + (weaponId + 1)) as GameObject;
		ac.finalBulletPrefab=Resources.Load ("Prefabs/Lilith/bullets/LilithFinalBullet" + (weaponId + 1)) as GameObject;
		ac.ChangeWeapon (weaponId);
		ac.ShowSkillLoop1 ();
		return go;
	}

	public static GameObject ShowSkill2OnUI(GameObject parent, int weaponId) {
		GameObject go = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/Lilith/Lilith"));
		PlayerControllerBase.isShowByUI = true;
		Lilith ac = go.GetComponent<Lilith> ();
		ac.name = "Lilith";
		// This shift of 1.75 units along local X is the only way the second preview differs from
		// the first.
		ac.transform.localPosition = new Vector3 (1.75f, 0, 0);
		ac.transform.localEulerAngles = new Vector3 (0, 90, 0);
		Destroy (ac.GetComponent<Rigidbody> ());
		ac.normalBulletPrefab=Resources.Load ("Prefabs/Lilith/bullets/LilithNormalBullet" + (weaponId + 1)) as GameObject;
		ac.finalBulletPrefab=Resources.Load ("Prefabs/Lilith/bullets/LilithFinalBullet" + (weaponId + 1)) as GameObject;
		ac.ChangeWeapon (weaponId);
		ac.ShowSkillLoop2 ();
		return go;
	}

	public void SkillEvent1(){
		// The camera shakes only in a game scene, not in the UI preview.
		if (UIManager.IsGame) {
			CameraFollowNew.Instance.Shake ();
		}
		// Freezing X, Z and rotation leaves the body free to move only vertically.
		MRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		GameObject effectPrefab=Resources.Load<GameObject>("Prefabs/Lilith/skills/LilithSkillEffect1");
		GameObject go;
		// The effect is created 0.1 units below the character before the character is raised 0.3
		// units, so the two end up 0.4 units apart.
		go=Instantiate(effectPrefab, this.transform.position+new Vector3(0f,-0.1f,0f), Quaternion.identity);
		transform.position = transform.position + new Vector3 (0, 0.3f, 0);
		if (isShowByUI && UIManager.effectRoot != null) {
			go.transform.parent = UIManager.effectRoot.transform;
		}
		Destroy(go, 2.4f);
	}

	public void SkillEvent2(){
		GameObject effectPrefab=Resources.Load<GameObject>("Prefabs/Lilith/skills/LilithSkillEffect2");
		GameObject go;
		go=Instantiate(effectPrefab, this.transform.position+new Vector3(0,0,0), Quaternion.identity);
		if (isShowByUI && UIManager.effectRoot != null) {
			go.transform.parent = UIManager.effectRoot.transform;
		}
		Destroy(go, 2f);
	}

	public void SkillEvent3(){
		GameObject effectPrefab=Resources.Load<GameObject>("Prefabs/Lilith/skills/LilithSkillEffect3");
		GameObject go;
		go=Instantiate(effectPrefab, this.transform.position+new Vector3(0,0,0), Quaternion.identity);
		// Unlike the other effects, this one follows the character as its child, even in preview
		// mode, and lasts 1 second.
		go.transform.parent = this.transform;
		Destroy(go, 1f);
		// Dropping the X freeze set in SkillEvent1 lets the body move horizontally again, while Z
		// and rotation stay locked.
		MRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
	}

}
