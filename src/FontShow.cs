/*
 * Builds and animates one floating number out of digit sprites. Show adds one sprite per decimal
 * digit. A build method then attaches NGUI tweens (or, in buildNormal, a Rigidbody), and each
 * animation ends in DestorySelf, which removes the object. Show should run before buildCombo or
 * buildCritical, because they place their extra label relative to the first digit's position that
 * Show records. Several animations run in two stages: a finish callback starts a short wait, then
 * a second, fading tween plays on the same components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FontShow : MonoBehaviour
{
    /// <summary>
    /// Horizontal spacing between digit sprites, in local units.
    /// </summary>
    public float width;
    private Rigidbody rigid;
    private List<UISprite> sprites = new List<UISprite>();
    private Vector3 firstP = Vector3.zero;

    public void Show(int number, FONT_COLOR_ENUM fontColor)
    {
        this.firstP = Vector3.zero;

        // Every character must be a digit; the minus sign of a negative number would make
        // int.Parse throw.
        char[] nums = number.ToString().ToCharArray();
        for (int i = 0; i < nums.Length; ++i)
        {
            GameObject go = NGUITools.AddChild(gameObject, Singleton<ResourceManager>.ShareInstance.LoadSync("UIPrefabs/UI/HurtSprite") as GameObject);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.spriteName = GetTextName(int.Parse(nums[i].ToString()), fontColor);
            // The first digit keeps the prefab's own local position and the rest line up to its
            // right. For 123 with width 20, the x offsets are 0, 20 and 40 from that position.
            if (i == 0)
            {
                this.firstP = sprite.transform.localPosition;
            }
            else
            {
                sprite.transform.localPosition = this.firstP + new Vector3(i * this.width, 0f, 0f);
            }
        }
    }

    /// <summary>
    /// 得到显示字符串
    /// </summary>
    /// <param name="num"></param>
    /// <param name="fontColor"></param>
    /// <returns></returns>
    public string GetTextName(int num, FONT_COLOR_ENUM fontColor)
    {
        // The colour picks the sprite name prefix: yellow with 7 gives "3hit_7". Colours not
        // listed fall back to the normal set.
        if (fontColor == FONT_COLOR_ENUM.font_color_yellow)
            return string.Format("3hit_{0}",num);
        if (fontColor == FONT_COLOR_ENUM.font_color_red)
            return string.Format("com_{0}",num);
        if (fontColor == FONT_COLOR_ENUM.font_color_darkred)
            return string.Format("cri_{0}",num);
        if (fontColor == FONT_COLOR_ENUM.font_color_gray)
            return string.Format("nor_{0}",num);
        if (fontColor == FONT_COLOR_ENUM.font_color_purple)
            return string.Format("ski_{0}", num);

        return string.Format("nor_{0}",num);
    }

    private void Update()
    { }

    private void DestorySelf()
    {
        for (int i = 0; i < sprites.Count; ++i)
        {
            Destroy(sprites[i].gameObject);
        }
        sprites.Clear();
        // Destroying this object also destroys its child digit sprites and label.
        Destroy(gameObject);
    }

    public void buildCombo()
    {
        ///创建一个 "第"
        GameObject go = NGUITools.AddChild(gameObject, Singleton<ResourceManager>.ShareInstance.LoadSync("UIPrefabs/UI/SpriteCombo") as GameObject);
        // The prefix label sits 190 units left of and 20 above the first digit, before the whole
        // object is scaled up by 1.5.
        go.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        go.transform.localPosition = this.firstP + new Vector3(-190f, 20f, 0f);

        ///调整other的位置
        this.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        gameObject.transform.localPosition = gameObject.transform.localPosition + new Vector3(-30f, 100f, 0f);

        /// 上半部分 上升向中间
        TweenPosition tp = gameObject.AddComponent<TweenPosition>();
        tp.from = gameObject.transform.localPosition;
        tp.to = gameObject.transform.localPosition + new Vector3(50f, 0f, 0f);
        tp.SetOnFinished(new EventDelegate.Callback(ComboMoveMiddleCallBack));
        tp.duration = 0.3f;
        tp.PlayForward();
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 0;
        ta.to = 1;
        ta.duration = 0.3f;
        ta.PlayForward();
    }

    private void ComboMoveMiddleCallBack()
    {
        StartCoroutine(ComboWaitEnd(0.3f));
    }

    private IEnumerator ComboWaitEnd(float time)
    {
        yield return new WaitForSeconds(time);

        // Reuses the tweens added by buildCombo, so it depends on buildCombo having run.
        // ResetToBeginning lets them replay from the new from values, and the new finish callback
        // ends in DestorySelf.
        TweenPosition tp = gameObject.GetComponent<TweenPosition>();
        tp.from = gameObject.transform.localPosition;
        tp.to = gameObject.transform.localPosition + new Vector3(100f, 0f, 0f);
        tp.SetOnFinished(new EventDelegate.Callback(DestorySelf));
        tp.duration = 0.5f;
        tp.ResetToBeginning();
        tp.PlayForward();
        TweenAlpha ta = gameObject.GetComponent<TweenAlpha>();
        ta.from = 1;
        ta.to = 0;
        ta.duration = 0.5f;
        ta.ResetToBeginning();
        ta.PlayForward();
    }
    #region 三连击伤害漂浮字

    public void build3Hit()
    {
        // Fades out over 0.5 s without moving; the position comes from FontShowContainer, which
        // stacks these numbers.
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 1;
        ta.to = 0;
        ta.duration = 0.5f;

        ta.SetOnFinished(new EventDelegate.Callback(DestorySelf));
        ta.PlayForward();
    }
	#endregion
	
	#region Miss漂浮字
    public void buildMiss()
    {
        // Same two-stage pattern as the combo, but vertical: rise 50 while fading in over 0.3 s,
        // wait 0.3 s, rise another 100 while fading out over 0.5 s, then destroy.
        TweenPosition tp = gameObject.AddComponent<TweenPosition>();
        tp.from = gameObject.transform.localPosition;
        tp.to = gameObject.transform.localPosition + new Vector3(0f, 50f, 0f);
        tp.SetOnFinished(new EventDelegate.Callback(NormalMoveMiddleCallBack));
        tp.duration = 0.3f;
        tp.PlayForward();
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 0;
        ta.to = 1;
        ta.duration = 0.3f;
        ta.PlayForward();
    }
	#endregion

    private void NormalMoveMiddleCallBack()
    {
        StartCoroutine(NormalWaitEnd(0.3f));
    }

    private IEnumerator NormalWaitEnd(float time)
    {
        yield return new WaitForSeconds(time);

        TweenPosition tp = gameObject.GetComponent<TweenPosition>();
        tp.from = gameObject.transform.localPosition;
        tp.to = gameObject.transform.localPosition + new Vector3(0f, 100f, 0f);
        tp.SetOnFinished(new EventDelegate.Callback(DestorySelf));
        tp.duration = 0.5f;
        tp.ResetToBeginning();
        tp.PlayForward();
        TweenAlpha ta = gameObject.GetComponent<TweenAlpha>();
        ta.from = 1;
        ta.to = 0;
        ta.duration = 0.5f;
        ta.ResetToBeginning();
        ta.PlayForward();
    }
	/// <summary>
	/// 伤害漂浮
	/// </summary>
    public void buildNormal()
    {
        // The Rigidbody gives the number an arc: a push up and to one side, then a fall under
        // gravity, kept slow by the drag and the clamp in FixedUpdate.
        rigid = this.gameObject.AddComponent<Rigidbody>();
        // On integers, Range(0, 2) returns 0 or 1, so each side has even odds, with a sideways
        // force of 50 to 80.
        if (UnityEngine.Random.Range(0, 2) == 0)
            rigid.AddForce(new Vector3(UnityEngine.Random.Range(-80f, -50f), 180f));
        else
            rigid.AddForce(new Vector3(UnityEngine.Random.Range(50f, 80f), 180f));
        rigid.drag = 2f;

        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 1;
        ta.to = 0.5f;
        // The fade stops at half opacity; its end after 1.2 s triggers DestorySelf.
        ta.duration = 1.2f;
        ta.SetOnFinished(new EventDelegate.Callback(DestorySelf));
        ta.PlayForward();
    }
    #region 暴击漂浮

    public void buildCritical()
    {
        GameObject go = NGUITools.AddChild(gameObject, Singleton<ResourceManager>.ShareInstance.LoadSync("UIPrefabs/UI/CriticalFont") as GameObject);
        go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        // The critical label sits 100 units left of the first digit recorded by Show.
        go.transform.localPosition = firstP + new Vector3(-100f, 0f, 0f);

        ///调整other的位置
        this.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

        // The number starts at a fifth of its size and grows tenfold to 2 over 0.3 s; the child
        // label scales with it.
        TweenScale ts = gameObject.AddComponent<TweenScale>();
        ts.from = new Vector3(0.2f, 0.2f, 0.2f);
        ts.to = new Vector3(2f, 2f, 2f);
        ts.duration = 0.3f;
        ts.SetOnFinished(new EventDelegate.Callback(criticalCallBack));
        ts.PlayForward();
    }

    private void criticalCallBack()
    {
        // Stage two fades out and rises 100 units together over 0.5 s; only the fade carries the
        // callback that destroys the object.
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 1;
        ta.to = 0;
        ta.duration = 0.5f;

        ta.SetOnFinished(new EventDelegate.Callback(DestorySelf));
        ta.PlayForward();

        TweenPosition tp = gameObject.AddComponent<TweenPosition>();
        tp.from = gameObject.transform.localPosition;
        tp.to = gameObject.transform.localPosition + new Vector3(0f, 100f, 0f);
        tp.duration = 0.5f;
        tp.ResetToBeginning();
        tp.PlayForward();
    }
	#endregion
    private void FixedUpdate()
    {
        if (rigid != null)
        {
            Vector3 vel = rigid.velocity;
            // Caps downward speed at 1.5 units per second, so a falling number drifts rather than
            // drops; upward and sideways motion are left alone.
            if (vel.y <= -1.5f)
            {
                vel.y = -1.5f;
                rigid.velocity = vel;
            }
        }
    }
}
