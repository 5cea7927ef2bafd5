/*
 * While this mask is enabled, it turns off the 3D button, skill camera or weapon view of the
 * current panel, chosen by the panel's name, and turns it back on when disabled. A coroutine
 * destroys the mask after 5 seconds, or as soon as the device reports no network, and that
 * destruction runs OnDisable to restore the panel.
 */
using System;
using UnityEngine;
using System.Collections;

public class NetworkRequestMask : MonoBehaviour 
{
	private float startTime ; 
	private Coroutine timeOut ;

	private void OnEnable()
	{
		if(UIManager.currentPanel != null)
		{
			if(UIManager.currentPanel.name.Equals("MainMenuPanel"))
			{
				UIManager.currentPanel.GetComponent<MainMenuUIManager>().Switch3DButton(false);
			}
			else if(UIManager.currentPanel.name.Equals("CharacterPanel") )
			{
				UIManager.currentPanel.GetComponent<CharacterUIManager>().SwitchSkillCamera(false);

			}
			else if(UIManager.currentPanel.name.Equals("WeaponPanel")){
				UIManager.currentPanel.GetComponent<WeaponUIManager>().SwitchWeapon(false);
			}
		}
		timeOut = StartCoroutine(TimeOut()) ; 
	}
	
	private IEnumerator TimeOut()
	{
		// startTime resets whenever the coroutine starts, so each enable gets a fresh 5 seconds;
		// the checks repeat at every frame end.
		startTime = Time.time ; 
		while(true)
		{
			if(Time.time - startTime >= 5.0f)
				break ;
            if(Application.internetReachability == NetworkReachability.NotReachable)
                break;
			yield return new WaitForEndOfFrame() ; 
		}
		Destroy(gameObject) ; 
	}

	private void OnDisable()
	{


		if(UIManager.currentPanel != null)
		{
			if(UIManager.currentPanel.name.Equals("MainMenuPanel"))
			{
				UIManager.currentPanel.GetComponent<MainMenuUIManager>().Switch3DButton(true);
			}
			else if(UIManager.currentPanel.name.Equals("CharacterPanel") )
			{
				UIManager.currentPanel.GetComponent<CharacterUIManager>().SwitchSkillCamera(true);	
			}
			else if(UIManager.currentPanel.name.Equals("WeaponPanel")){
				UIManager.currentPanel.GetComponent<WeaponUIManager>().SwitchWeapon(true);
			}
		}

		// Stops the timer so that a mask disabled without being destroyed does not destroy itself
		// later.
		StopCoroutine(timeOut) ; 
	}

	
}
