/*
 * Shows a purchase-success popup whose icon sprite is chosen from an item type and id, then
 * destroys it 1.25 seconds later. ShowUIPurchaseEffect stores the type and id before calling Init,
 * so UpdateUI can read them.
 */
using UnityEngine;

public class UIPurchaseEffect : GameCtrlBase
{
    public enum ItemType
    {
        material = 0,
        money = 1,
        head = 2,
    }

    private ItemType itemType;
    private int id;

    public static GameObject ShowUIPurchaseEffect(GameObject parent, ItemType _itemType, int _id)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_PurchaseSuccess"));
        go.name = "UIPurchaseEffect";

        var obj = go.GetComponent<UIPurchaseEffect>();
        obj.itemType = _itemType;
        obj.id = _id;
        obj.Init();
        return go;
    }

    protected override void Init()
    {
        UpdateUI();

        Destroy(base.gameObject, 1.25f);
        base.Init();
    }

    private void UpdateUI()
    {
        var spritename = string.Empty;

        switch (itemType)
        {
            case ItemType.material:
                // Material and head icons are the type prefix followed by the id, e.g. head17.
                spritename = "material" + id;
                break;
            case ItemType.money:
                // Money ids 0, 1 and 2 select diamond, coin and sp; any other id leaves spritename
                // empty.
                switch (id)
                {
                    case 0:
                        spritename = "diamond";
                        break;
                    case 1:
                        spritename = "coin";
                        break;
                    case 2:
                        spritename = "sp";
                        break;
                }
                break;
            case ItemType.head:
                spritename = "head"+id;
                break;
        }

        this["icon"].Set(spritename);

        // The sp icon is given a fixed height of 166.
        if (spritename.Equals("sp"))
        {
            this["icon"].target.GetComponent<UISprite>().height = 166;
        }

    }
}
