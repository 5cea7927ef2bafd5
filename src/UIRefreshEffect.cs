/*
 * Configures a refresh-effect prefab by writing a start position, a tween range and a height into
 * its named entries, all derived from a base position and an alignment. With pos (100,0,0), Left
 * runs from 0 to -200, Middle from 100 to -100 and Right from 200 to 0. Each span covers twice
 * pos; only the starting point changes.
 */
using UnityEngine;

public class UIRefreshEffect : GameCtrlBase
{
    public enum Alignment
    {
        Left,
        Middle,
        Right,
    }

    private Vector3 pos;
    private Alignment alignment;
    private int height;

    public static GameObject ShowUIRefreshEffect(GameObject parent, Vector3 _pos, Alignment _alignment, int _height)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_UIRefresh"));
        go.name = "UIRefreshEffect";

        var obj = go.GetComponent<UIRefreshEffect>();
        obj.pos = _pos;
        obj.alignment = _alignment;
        obj.height = _height;
        obj.Init();
        return go;
    }

    protected override void Init()
    {
        switch (alignment)
        {
            case Alignment.Left:
                this["pos"].Set(Vector3.zero);
                this["from"].Set(Vector3.zero);
                this["to"].Set(-pos * 2);
                break;
            case Alignment.Middle:
                this["pos"].Set(pos);
                this["from"].Set(pos);
                this["to"].Set(-pos);
                break;
            case Alignment.Right:
                this["pos"].Set(pos * 2);
                this["from"].Set(pos * 2);
                this["to"].Set(Vector3.zero);
                break;
        }

        // The height is padded by 20, so 40 becomes 60.
        this["height"].Set(height + 20);

        base.Init();
    }
}
