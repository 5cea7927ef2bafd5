/*
 * Spawns Nana as a UI preview running one of two skill loops, and spawns effects for two skill
 * steps. The preview builders set the shared static preview flag, strip physics, load the weapon's
 * one-based bullet prefabs and start a loop. SkillEvent1 spawns one effect turned to the
 * character's facing. SkillEvent2 rains 40 arrows, placing them around the preview camera's target
 * in UI mode or around the main camera in a game.
 */
using UnityEngine;

public class Nana : PlayerController {

	public static GameObject ShowSkill1OnUI(GameObject parent, int weaponId) {
		GameObject go = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/Nana/Nana"));
		PlayerControllerBase.isShowByUI = true;
		Nana ac = go.GetComponent<Nana> ();
		ac.name = "Nana";
		ac.transform.localEulerAngles = new Vector3 (0, 90, 0);
		Destroy (ac.GetComponent<Rigidbody> ());
		ac.normalBulletPrefab=Resources.Load ("Prefabs/Nana/bullets/NanaNormalBullet" + (weaponId + 1)) as GameObject;
		ac.finalBulletPrefab=Resources.Load ("Prefabs/Nana/bullets/NanaFinalBullet" + (weaponId + 1)) as GameObject;
		ac.ChangeWeapon (weaponId);
		ac.ShowSkillLoop1 ();
		return go;
	}

	public static GameObject ShowSkill2OnUI(GameObject parent, int weaponId) {
		GameObject go = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/Nana/Nana"));
		PlayerControllerBase.isShowByUI = true;
		Nana ac = go.GetComponent<Nana> ();
		ac.name = "Nana";
		ac.transform.localEulerAngles = new Vector3 (0, 90, 0);
		Destroy (ac.GetComponent<Rigidbody> ());
		ac.normalBulletPrefab=Resources.Load ("Prefabs/Nana/bullets/NanaNormalBullet" + (weaponId + 1)) as GameObject;
		ac.finalBulletPrefab=Resources.Load ("Prefabs/Nana/bullets/NanaFinalBullet" + (weaponId + 1)) as GameObject;
		ac.ChangeWeapon (weaponId);
		ac.ShowSkillLoop2 ();
		return go;
	}

	public void SkillEvent1(){
		float y = 0;
		// A left-facing character yields a yaw of 180 degrees; any other direction leaves the
		// effect unrotated.
		PlayerDirection dir=getDir();
		if (dir == PlayerDirection.left) {
			y = 180;
		} else {
			y = 0;
		}
		GameObject effectPrefab=Resources.Load<GameObject>("Prefabs/Nana/skills/NanaSkillEffect1");
		GameObject go;
		go=Instantiate(effectPrefab, this.transform.position+new Vector3(0,0,0), Quaternion.Euler(0, y, 0));
		if (isShowByUI && UIManager.effectRoot != null) {
			go.transform.parent = UIManager.effectRoot.transform;
		}
		Destroy(go, 3.0f);
	}

	public void SkillEvent2(){
		// Each arrow lasts 3 seconds, so a single call leaves up to 40 arrow objects alive at
		// once.
		int arrowNum=40;
		for(int i=0;i<arrowNum;i++){
			// The integer overload excludes the maximum, so the tilt ranges from -170 to -141
			// degrees.
			int z = Random.Range (-170, -140);
			GameObject effectPrefab=Resources.Load<GameObject>("Prefabs/Nana/skills/arrow");
			GameObject go;
			if (isShowByUI && UIManager.effectRoot != null) {
				// In preview mode the arrows spread around the skillcamera2 target:
				// Random.Range(-5, 5) yields whole offsets from -5 to 4, with the height fixed at
				// 7.5 and z at 0.
				go = Instantiate (effectPrefab, new Vector3 (UIManager.currentPanel.GetComponent<CharacterUIManager> () ["skillcamera2"].target.transform.position.x + UnityEngine.Random.Range (-5, 5), 7.5f, 0), Quaternion.Euler (0, 0, z));
				go.transform.parent = UIManager.effectRoot.transform;
			} else {
				// In a game, x comes from the main camera and z from the current player, so the
				// arrows fall in that player's plane.
				go = Instantiate (effectPrefab, new Vector3 (Camera.main.transform.position.x + UnityEngine.Random.Range (-5, 5), 7.5f, PlayerControllerBase.curPlayer.transform.position.z), Quaternion.Euler (0, 0, z));
			}
			Destroy (go, 3.0f);
		}
	}
}
