/*
 * Opens a pop-up that lists the materials needed to upgrade one weapon or equipment item, next to
 * the current and next fight point and the role's head sprite. The static opener creates the
 * prefab, copies every argument into private fields and only then calls Init, so the fields are
 * filled before UpdateUI reads them. UpdateUI takes the weapon branch or the equipment branch by
 * isWeapon, then fills numbered material slots and hides the slots it does not use. Purchase gives
 * PurchaseManager a success callback that runs onPurchase and then closes the pop-up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MaterialPopUpManager : global::PopUpManager {

    /// <summary>
    /// Role head sprites indexed by role id minus one, so ids 1 to 4 map to these entries in order.
    /// </summary>
    private string[] roleSpriteNames = { "spy01", "nurse01", "lilith_6", "dryad01" };
    private bool isWeapon;
    /// <summary>
    /// Text of the form "id-n": the first part is a static weapon or equipment id, and each branch
    /// of UpdateUI reads the second part differently.
    /// </summary>
    private string equipmentInfo;
    /// <summary>
    /// Required count per material, indexed by material id minus one; a zero entry means that
    /// material is not needed.
    /// </summary>
    private List<int> materials;
    private DyRole dyRole;
    private int fightpoint;
    private int nextFightpoint;
    private bool isGem;

    public static GameObject OpenMaterialPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose, string _equipmentInfo, List<int> _materials, DyRole _dyRole, int _fightpoint, int _nextFightpoint, bool _isWeapon = false)
    {
        var prefab = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/MaterialPopUp"));
        prefab.name = "MaterialPopUpPanel";
        var ctrl = prefab.GetComponent<MaterialPopUpManager>();
        ctrl.onPurchase = _onPurchase;
        ctrl.onClose = _onClose;
        ctrl.equipmentInfo = _equipmentInfo;
        ctrl.materials = _materials;
        ctrl.dyRole = _dyRole;
        ctrl.fightpoint = _fightpoint;
        ctrl.nextFightpoint = _nextFightpoint;
        ctrl.isWeapon = _isWeapon;
        ctrl.Init();
        return prefab;
    }

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    void UpdateUI()
    {
        this["curFightPoint"].Set(fightpoint);
        this["fightPoint"].Set(nextFightpoint);
        // Shows the gain as text; for example, 1200 now and 1350 next gives "+150".
        this["fightPointPlus"].Set("+" + (nextFightpoint - fightpoint));

        // dyRole.id must be 1 to 4, or the array index throws.
        this["head"].Set(roleSpriteNames[dyRole.id - 1]);

        // 武器
        if (isWeapon)
        {
            this["stars"].target.gameObject.SetActive(false);
            string[] weaponInfo = equipmentInfo.Split('-');
            StGun stGun = LocalDataService.GetStGunById(int.Parse(weaponInfo[0]));
            DyGun dyGun = LocalDataService.GetDyGunByStId(stGun.id);

            this["equipment"].Set("weapon" + stGun.id);

            // For weapons a second part of 0 hides the level label and leaves the frame color
            // unset; any other value colors the frame by quality and shows the level after
            // upgrading, so a gun at level 2 shows "+3".
            if (int.Parse(weaponInfo[1]) == 0)
            {
                this["level"].target.gameObject.SetActive(false);
            }
            else
            {
                // 品级辉光颜色
                switch (stGun.quality)
                {
                    // A quality other than C, B, A or S matches no case and leaves the frame color
                    // unchanged.
                    case "C":
                        this["frame"].Set(new Color(0.23137255f, 0.8156863f, 0f));
                        break;
                    case "B":
                        this["frame"].Set(new Color(0f, 0.67058825f, 1f));
                        break;
                    case "A":
                        this["frame"].Set(new Color(0.78039217f, 0f, 0.90588236f));
                        break;
                    case "S":
                        this["frame"].Set(new Color(1f, 0.4745098f, 0f));
                        break;
                }

                this["level"].Set("+" + (dyGun.level + 1));
            }
        }
        // 装备
        else
        {
            this["level"].target.gameObject.SetActive(false);

            string[] equipmentInfo = this.equipmentInfo.Split('-');
            StEquipment stEquipment = LocalDataService.GetStEquipmentById(int.Parse(equipmentInfo[0]));

            this["equipment"].Set("equipment" + stEquipment.id);

            // 品级辉光颜色
            switch (stEquipment.quality)
            {
                case "C":
                    this["frame"].Set(new Color(0.23137255f, 0.8156863f, 0f));
                    break;
                case "B":
                    this["frame"].Set(new Color(0f, 0.67058825f, 1f));
                    break;
                case "A":
                    this["frame"].Set(new Color(0.78039217f, 0f, 0.90588236f));
                    break;
                case "S":
                    this["frame"].Set(new Color(1f, 0.4745098f, 0f));
                    break;
            }

            // Here the second part is a star count, and each star child at or past it is hidden;
            // "12-3" with five children hides children 3 and 4, and the grid then lays out the
            // three stars that are left.
            for (int i = 0; i <= this["stars"].target.transform.childCount - 1; ++i)
            {
                if (i >= int.Parse(equipmentInfo[1]))
                {
                    this["stars"].target.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            this["stars"].target.GetComponent<UIGrid>().Reposition();
        }

        int materialCount = 0;
        int temp = 0;
        // Slots are numbered from 1 only for needed materials; for example, {0, 5, 2} skips
        // material 1, puts material 2 in slot 1 and material 3 in slot 2.
        for (int i = 0; i < materials.Count; ++i)
        {
            if (materials[i] != 0)
            {
                materialCount++;
                StMaterial stMaterial = LocalDataService.GetStMaterialById(i+1);
                DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(i+1);
                this["icon"+materialCount].Set("material"+(i+1));
                this["name"+materialCount].Set(stMaterial.name);
                // Shows owned/required, with the owned count in red when there is no record or it
                // is below the requirement, and in green otherwise.
                if (dyMaterial == null)
                {
                    this["num" + materialCount].Set("[FF1A17FF]0[-]/" + materials[i]);
                    if (temp == 0) temp = stMaterial.id;
                }
                else if (dyMaterial.num < materials[i])
                {
                    this["num" + materialCount].Set("[FF1A17FF]" + dyMaterial.num + "[-]/" + materials[i]);
                    if (temp == 0) temp = stMaterial.id;
                }
                else
                {
                    this["num" + materialCount].Set("[32FF16FF]" + dyMaterial.num + "[-]/" + materials[i]);
                }
            }
        }

        // Hides the children past the filled slots, so with two needed materials only the first
        // two stay active.
        for (int i = 0; i <= this["materials"].target.transform.childCount - 1; ++i)
        {
            if (i >= materialCount)
            {
                this["materials"].target.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        this["materials"].target.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// The callback calls onPurchase with no null check, so the opener must pass a non-null action;
    /// Close runs only after onPurchase returns.
    /// </summary>
    public void Purchase()
    {
        PurchaseManager.Purchase(9, () =>
        {
            onPurchase();

            Close();

        }, null);
    }
}
