/*
 * Shows the support-character picker for one support slot of UIManager.playerInfo and writes the
 * choice back. The opener stores the slot number (1 to 3, meaning character2id to character4id)
 * and a callback, then Init draws the three roles other than the main character. roleIndexs maps
 * each shown button position to a role id; SelectSupportCharacter reads it, swaps the chosen role
 * into the slot, saves, calls the callback and closes. At guide step 21, Init chains two guide
 * panels that choose button 2 and then start the game.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectCharacterUIManager : GameCtrlBase {
	private StRole stRole;
	private DyRole dyRole;
	/// <summary>
	/// Indexed by role id minus one, the same order as in PVPUIManager.
	/// </summary>
	private string[] roleSpriteNames = new string[]{ "spy01",  "nurse01", "lilith_6", "dryad01" };
	/// <summary>
	/// Maps button position minus one to role id; UpdateUI appends to it and SelectSupportCharacter
	/// reads from it.
	/// </summary>
	private List<int> roleIndexs = new List<int>();
	private System.Action onSelectCharacter;
	/// <summary>
	/// Support slot being edited: 1, 2 and 3 stand for character2id, character3id and character4id.
	/// </summary>
	private int curRoleIndex;
	/// <summary>
	/// The old index of the support character.
	/// </summary>
	private int oldRoleIndex;
	
	public static GameObject OpenSelectCharacterPanel(GameObject parent, int _curRoleIndex, System.Action _onSelectCharacter)
	{
		GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Map/SelectCharcterPanel"));
		go.name = "SelectCharacterPanel";
		SelectCharacterUIManager manager = go.GetComponent<SelectCharacterUIManager>();
		manager.curRoleIndex = _curRoleIndex;
		manager.onSelectCharacter = _onSelectCharacter;
		manager.Init();
		return go;
	}
	
	protected override void Init ()
	{
		UpdateUI();
		
		// During guide step 21 the first guide closing picks button 2, and the second one starts
		// the game through the ConfigureUIManager on the current panel, so that panel must be a
		// configure panel.
		if(UIManager.playerInfo.guidestep == 21)
		{
			GuideManager.OpenGuidePanel(UIManager.uiRoot, () => {
				SelectSupportCharacter("2");
				GuideManager.OpenGuidePanel(UIManager.uiRoot, () => {
					UIManager.currentPanel.GetComponent<ConfigureUIManager>().StartGame();
				});
			});
		}
		
		base.Init ();
	}
	
	public void UpdateUI()
	{
		int index = 0;
		
		bool selected = false;
		// Walks role ids 1 to 4 but skips the main character, so index runs 1 to 3; with
		// character1id 2, buttons 1, 2 and 3 show roles 1, 3 and 4.
		for(int i = 0; i < 4; i ++)
		{
			if(i == UIManager.playerInfo.character1id - 1)
				continue;
			index ++;
			selected = false;
			roleIndexs.Add(i + 1);
			dyRole = LocalDataService.GetDyRoleByStId(i + 1);
			
			//计算selected
			if(dyRole.id.Equals(UIManager.playerInfo.character2id) && curRoleIndex == 1)
				selected = true;
			if(dyRole.id.Equals(UIManager.playerInfo.character3id) && curRoleIndex == 2)
				selected = true;
			if(dyRole.id.Equals(UIManager.playerInfo.character4id) && curRoleIndex == 3)
				selected = true;

			this["char" + index + "head"].Set(roleSpriteNames[i]);
			// Locked roles show level 0 and the "not yet unlocked" text instead of their real
			// level.
			this["char" + index + "level"].Set(dyRole.unlock ? dyRole.level : 0);
			this["char" + index + "lock"].Set(dyRole.unlock ? (selected ? "当前选择" : string.Empty) : "尚未解锁");
			
			if(dyRole.unlock)
			{
				switch(index)
				{
				case 1:
					// Handlers are cleared before adding, so a button triggers a single selection
					// even if the UI is drawn again.
					this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Clear();
					this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => {
						SelectSupportCharacter("1");
					}));
					break;
				case 2:
					this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Clear();
					this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => {
						SelectSupportCharacter("2");
					}));
					break;
				case 3:
					this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Clear();
					this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => {
						SelectSupportCharacter("3");
					}));
					break;
				}
			}else
			{
				// The locked branch adds its handler without clearing, so any earlier handlers on
				// that button remain.
				this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => {
					UnlockCharacter();
				}));
			}
		}
		
		switch(curRoleIndex)
		{
		case 1:
			// The panel is placed under the slot being edited, with one set of positions inside
			// ConfigurePanel and another elsewhere; other slot numbers leave it where it is.
			transform.localPosition = UIManager.currentPanel.name.Equals("ConfigurePanel") ? new Vector3(- 318f, - 100f, 0f) : new Vector3(- 129f, - 77f, 0f);
			break;
		case 2:
			transform.localPosition = UIManager.currentPanel.name.Equals("ConfigurePanel") ? new Vector3(- 96f, - 100f, 0f) : new Vector3(101f, - 77f, 0f);
			break;
		case 3:
			transform.localPosition = UIManager.currentPanel.name.Equals("ConfigurePanel") ? new Vector3(124f, - 100f, 0f) : new Vector3(331f, - 77f, 0f);
			break;
		}
		
		
	}
	
	public void SelectSupportCharacter(string index)
	{
		// The button number 1 to 3 becomes an index into roleIndexs.
		int _index = int.Parse(index) - 1;
		oldRoleIndex = 0;
		switch(curRoleIndex)
		{
		case 1:
			oldRoleIndex = UIManager.playerInfo.character2id;
			// Swap rule: if the chosen role already sits in another support slot, that slot
			// receives the old occupant, so no role appears twice; for example with slot 2 holding
			// role 3 and slot 3 holding role 4, choosing role 4 for slot 2 leaves slot 2 with 4
			// and slot 3 with 3.
			UIManager.playerInfo.character2id = roleIndexs[_index];
			if(UIManager.playerInfo.character3id == roleIndexs[_index])
				UIManager.playerInfo.character3id = oldRoleIndex;
			if(UIManager.playerInfo.character4id == roleIndexs[_index])
				UIManager.playerInfo.character4id = oldRoleIndex;
			break;
		case 2:
			oldRoleIndex = UIManager.playerInfo.character3id;
			UIManager.playerInfo.character3id = roleIndexs[_index];
			if(UIManager.playerInfo.character2id == roleIndexs[_index])
				UIManager.playerInfo.character2id = oldRoleIndex;
			if(UIManager.playerInfo.character4id == roleIndexs[_index])
				UIManager.playerInfo.character4id = oldRoleIndex;
			break;
		case 3:
			oldRoleIndex = UIManager.playerInfo.character4id;
			UIManager.playerInfo.character4id = roleIndexs[_index];
			if(UIManager.playerInfo.character2id == roleIndexs[_index])
				UIManager.playerInfo.character2id = oldRoleIndex;
			if(UIManager.playerInfo.character3id == roleIndexs[_index])
				UIManager.playerInfo.character3id = oldRoleIndex;
			break;
		}
		
		// Saved before the callback, so the caller's refresh reads the updated player info.
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		onSelectCharacter();
		
		this.Close();
	}
	
	/// <summary>
	/// 解锁对于的角色
	/// </summary>
	public void UnlockCharacter()
	{
		
	}
}
