/*
 * Plays full-screen flashes and victory or defeat banners on children looked up by key through the
 * GameCtrlBase indexer. Awake stores the instance in the static Instance, which stays null until
 * an instance has woken.
 */
using UnityEngine;

public class UI_WindowEffects : GameCtrlBase
{
    /// <summary>
    /// 白闪
    /// </summary>
    public void ShowWhiteBlink()
    {
        // Activates the flash and plays its TweenAlpha with the from, to and duration set on the
        // component; nothing here deactivates it afterwards.
        GameObject target = this["white"].target.gameObject;

        target.SetActive(true);

        TweenAlpha ta = target.GetComponent<TweenAlpha>();
        ta.PlayForward();
    }

    private static UI_WindowEffects _instance;

    public static UI_WindowEffects Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // A later instance replaces the earlier one.
        _instance = this;
    }

    /// <summary>
    /// 红闪
    /// </summary>
    public void ShowRedBlick()
    {
        GameObject target = this["red"].target.gameObject;

        target.SetActive(true);

        TweenAlpha ta = target.GetComponent<TweenAlpha>();
        ta.PlayForward();
    }

    /// <summary>
    /// 显示胜利
    /// </summary>
    public void ShowVectory()
    {
        GameObject target = this["vectory"].target.gameObject;

        UISprite sp = target.GetComponent<UISprite>();
        // Alpha is zeroed before activation so the banner's first visible frame is already
        // transparent.
        Color c = sp.color;
        c.a = 0.0f;
        sp.color = c;

        target.SetActive(true);

        

        TweenAlpha ta = target.GetComponent<TweenAlpha>();
        // Fades the banner in from transparent to opaque over six seconds.
        ta.from = 0.0f;
        ta.to = 1.0f;
        ta.duration = 6.0f;
        ta.PlayForward();
    }

    public void HideVectory()
    {
        GameObject target = this["vectory"].target.gameObject;
        target.SetActive(false);
    }

    /// <summary>
    /// 显示失败
    /// </summary>
    public void ShowDefeated()
    {
        GameObject target = this["defeated"].target.gameObject;
        UISprite sp = target.GetComponent<UISprite>();
        Color c = sp.color;
        c.a = 0.0f;
        sp.color = c;

        target.SetActive(true);



        TweenAlpha ta = target.GetComponent<TweenAlpha>();
        ta.from = 0.0f;
        ta.to = 1.0f;
        ta.duration = 6.0f;
        ta.PlayForward();
    }

    public void HideDefeated()
    {
        GameObject target = this["defeated"].target.gameObject;
        target.SetActive(false);
    }

    /// <summary>
    /// Hides the two banners only; the white and red flashes are left as they are.
    /// </summary>
    public void HideAll()
    {
        HideVectory();
        HideDefeated();
    }
}
