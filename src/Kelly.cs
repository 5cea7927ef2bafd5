/*
 * Spawns Kelly as a UI preview that plays one of two skill loops, and spawns the short-lived
 * effect objects for four skill steps. The two static builders set the shared preview flag, strip
 * physics, load bullet prefabs for the chosen weapon and start a loop. The effect methods read
 * that flag to decide whether each effect goes under the UI effect root, and each effect is
 * destroyed after a fixed delay.
 */
using UnityEngine;

public class Kelly : PlayerController {

	public static GameObject ShowSkill1OnUI(GameObject parent, int weaponId) {
		GameObject go = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/Kelly/Kelly"));
		// isShowByUI is static on the base class, so setting it here changes the flag every player
		// controller reads, not only this preview.
		PlayerControllerBase.isShowByUI = true;
		Kelly ac = go.GetComponent<Kelly> ();
		ac.name = "Kelly";
		ac.transform.localEulerAngles = new Vector3 (0, 90, 0);
		// Removing the Rigidbody stops physics acting on the preview; Unity carries out the
		// destroy at the end of the frame.
		Destroy (ac.GetComponent<Rigidbody> ());
		// Asset names are one-based: weaponId 0 loads KellyNormalBullet1 and KellyFinalBullet1,
		// and a missing asset leaves the field null.
		ac.normalBulletPrefab=Resources.Load ("Prefabs/Kelly/bullets/KellyNormalBullet" + (weaponId + 1)) as GameObject;
		ac.finalBulletPrefab=Resources.Load ("Prefabs/Kelly/bullets/KellyFinalBullet" + (weaponId + 1)) as GameObject;
		ac.ChangeWeapon (weaponId);
		ac.ShowSkillLoop1 ();
		return go;
	}

	public static GameObject ShowSkill2OnUI(GameObject parent, int weaponId) {
		GameObject go = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/Kelly/Kelly"));
		PlayerControllerBase.isShowByUI = true;
		Kelly ac = go.GetComponent<Kelly> ();
		ac.name = "Kelly";
		// Apart from this 1.75-unit shift along local X, the second preview is built the same way
		// as the first.
		ac.transform.localPosition = new Vector3 (1.75f, 0, 0);
		ac.transform.localEulerAngles = new Vector3 (0, 90, 0);
		Destroy (ac.GetComponent<Rigidbody> ());
		ac.normalBulletPrefab=Resources.Load ("Prefabs/Kelly/bullets/KellyNormalBullet" + (weaponId + 1)) as GameObject;
		ac.finalBulletPrefab=Resources.Load ("Prefabs/Kelly/bullets/KellyFinalBullet" + (weaponId + 1)) as GameObject;
		ac.ChangeWeapon (weaponId);
		ac.ShowSkillLoop2 ();
		return go;
	}

	public void SkillEvent1(){
		GameObject effectPrefab=Resources.Load<GameObject>("Prefabs/Kelly/skills/KellySkillEffect1");
		GameObject go;
		// The effect starts 0.02 units toward negative world X and copies the character's
		// rotation; SkillEvent2 uses +0.02 instead.
		go=Instantiate(effectPrefab, this.transform.position+new Vector3(-0.02f,0,0), transform.rotation);
		// The effect goes under the effect root only in preview mode and only when that root
		// exists; otherwise it stays at the scene root.
		if (isShowByUI && UIManager.effectRoot != null) {
			go.transform.parent = UIManager.effectRoot.transform;
		}
		Destroy(go, 3.5f);
	}

	public void SkillEvent2(){
		GameObject effectPrefab=Resources.Load<GameObject>("Prefabs/Kelly/skills/KellySkillEffect2");
		GameObject go;
		go=Instantiate(effectPrefab, this.transform.position+new Vector3(0.02f,0,0), transform.rotation);
		if (isShowByUI && UIManager.effectRoot != null) {
			go.transform.parent = UIManager.effectRoot.transform;
		}
		Destroy(go, 3.5f);
	}

	public void SkillEvent3(){
		GameObject effectPrefab=Resources.Load<GameObject>("Prefabs/Kelly/skills/KellySkillEffect3");
		GameObject go;
		// Identity rotation makes this effect ignore the character's facing; it appears 1.2 units
		// above the character and lasts 1.5 seconds.
		go=Instantiate(effectPrefab, this.transform.position+new Vector3(0,1.2f,0), Quaternion.identity);
		if (isShowByUI && UIManager.effectRoot != null) {
			go.transform.parent = UIManager.effectRoot.transform;
		}
		Destroy(go, 1.5f);
	}

	public void SkillEvent4(){
		GameObject effectPrefab=Resources.Load<GameObject>("Prefabs/Kelly/skills/KellySkillEffect4");
		GameObject go;
		go=Instantiate(effectPrefab, this.transform.position+new Vector3(0,0,0), Quaternion.identity);
		if (isShowByUI && UIManager.effectRoot != null) {
			go.transform.parent = UIManager.effectRoot.transform;
		}
		Destroy(go, 1.5f);
	}

}
