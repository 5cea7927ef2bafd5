/*
 * Spawns floating damage, miss and combo numbers on the NGUI layer above objects hit in the world.
 * Each call projects the target's position through the main camera into viewport coordinates, then
 * back out through the UI camera. It then instantiates a prefab under this object and hands it to
 * FontShow or FontShowContainer, which animate and destroy themselves. ShowNumber also drives a
 * combo counter shared with Update: every hit refills a countdown, and when it runs out the count
 * drops to zero. Awake must run before any Show call, since it sets the singleton and finds both
 * cameras.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontCreate : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; null until then, and overwritten if a second instance wakes.
    /// </summary>
    private static FontCreate _instance;

    public static FontCreate Instance
    {
        get { return FontCreate._instance; }
    }

    /// <summary>
    /// Highest combo count reached since this component was created; only ShowNumber raises it and
    /// nothing lowers it.
    /// </summary>
    public int ComboMax
    {
        get;
        private set;
    }
	
    [SerializeField]
    private GameObject m_ComboSprite;

    [SerializeField]
    private GameObject prefabTextNormal;
    [SerializeField]
    private GameObject prefabText3Hit;
    [SerializeField]
    private GameObject prefabTextSkill;
    [SerializeField]
    private GameObject prefabMissLabel;

    /// <summary>
    /// Seconds a combo survives without a new hit; copied into m_ComboTempTime on each ShowNumber
    /// call.
    /// </summary>
    public float m_ComboTime = 1.5f;

    public int m_ComboNumber;
    public float m_ComboTempTime;

    /// <summary>
    /// The single combo counter on screen, replaced on every ShowNumber so only the latest count is
    /// shown.
    /// </summary>
    private FontShow fontShowCombo;

    public List<FontShowContainer> font3Hit = new List<FontShowContainer>();

    private Camera m_MainCamera;
    private Camera m_UICamera;

    private void Awake()
    {
        FontCreate._instance = this;
		
        // Both lookups go by object name; if either object is missing, GameObject.Find returns
        // null and the GetComponent call throws.
        m_MainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        m_UICamera = GameObject.Find("UI Root").transform.Find("Camera").GetComponent<Camera>();
    }

    public void ShowNumber(int number, DAMAGE_TYPE_ENUM damageType, GameObject target, Vector3 offset)
    {
        // 刷新迸发时间
        this.m_ComboTempTime = m_ComboTime;
        // With m_ComboTime at 1.5, hits 1 s apart count 1, 2, 3. A 2 s gap lets Update reset the
        // count first, so the next hit counts as 1.
        this.m_ComboNumber++;
        if (this.m_ComboNumber > this.ComboMax)
        {
            this.ComboMax = this.m_ComboNumber;
        }
		
        // Despite the method's name this yields viewport coordinates. A target at the centre of
        // the main camera's view gives x and y of 0.5, which the next call maps to the centre of
        // the UI camera's view.
        Vector3 clickPosition = WorldToScreenPoint(target.transform.localPosition + offset);

        ///点击的屏幕位置，要转化为NGUI的世界坐标
        Vector3 uiNGUIPosition = ScreenToWorldPoint(clickPosition);
        ///把Z轴设为0，Z轴对于NGUI是无效的
        uiNGUIPosition.z = 0;

        GameObject go = null;
        FontShow fontShow = null;
        FONT_COLOR_ENUM c = FONT_COLOR_ENUM.font_color_gray;

        switch (damageType)
        {
            case DAMAGE_TYPE_ENUM.damage_type_normal:
                go = NGUITools.AddChild(gameObject, prefabTextNormal);

                c = FONT_COLOR_ENUM.font_color_gray;
                fontShow = go.GetComponent<FontShow>();
                fontShow.Show(number, c);
                go.transform.position = uiNGUIPosition;

                fontShow.buildNormal();
                break;
            // Searching newest first, a hit joins the latest stack for the same target that is
            // still alive and not full. A new stack is created only when none qualifies.
            case DAMAGE_TYPE_ENUM.damage_type_3hit:
                bool issucess = false;
                for (int i = font3Hit.Count - 1; i >= 0; i--)
                {
                    FontShowContainer temp = font3Hit[i];
                    if (temp != null && temp.CheckCanAdd(target))
                    {
                        issucess = true;
                        temp.build(number, target, FONT_COLOR_ENUM.font_color_yellow);
                        break;
                    }
                }

                if (!issucess)
                {
                    go = NGUITools.AddChild(gameObject, prefabText3Hit);

                    FontShowContainer container = go.GetComponent<FontShowContainer>();
                    container.build(number, target, FONT_COLOR_ENUM.font_color_yellow);
                    // The random jitter, up to 0.05 UI world units per axis, keeps stacks started
                    // at the same spot from overlapping exactly.
                    go.transform.position = uiNGUIPosition + new Vector3(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f));
					
                    font3Hit.Add(container);
                }
                break;
            case DAMAGE_TYPE_ENUM.damage_type_skill:
                go = NGUITools.AddChild(gameObject, prefabTextSkill);

                c = FONT_COLOR_ENUM.font_color_purple;
                fontShow = go.GetComponent<FontShow>();
                fontShow.Show(number, c);
                go.transform.position = uiNGUIPosition;
                fontShow.buildNormal();
                break;
            // Critical hits reuse the normal prefab, but with dark red digits and the scale-up
            // animation instead of the physics float.
            case DAMAGE_TYPE_ENUM.damage_type_critical:
                go = NGUITools.AddChild(gameObject, prefabTextNormal);

                c = FONT_COLOR_ENUM.font_color_darkred;
                fontShow = go.GetComponent<FontShow>();
                fontShow.Show(number, c);
                go.transform.position = uiNGUIPosition;
                fontShow.buildCritical();
                break;
            default:
                go = NGUITools.AddChild(gameObject, prefabTextNormal);
                break;
        }

        // The previous combo counter is destroyed at once rather than left to finish its
        // animation, so two counts never overlap.
        if (this.fontShowCombo != null)
        {
            Destroy(this.fontShowCombo.gameObject);
        }
		
        GameObject goCombo = NGUITools.AddChild(m_ComboSprite, prefabTextNormal);
        FONT_COLOR_ENUM fontColor = FONT_COLOR_ENUM.font_color_red;

        this.fontShowCombo = goCombo.GetComponent<FontShow>();
        this.fontShowCombo.Show(this.m_ComboNumber, fontColor);
        this.fontShowCombo.buildCombo();
		
		// Raising depth with the count draws a newer counter above older ones; a combo of 5 gives
		// depth 25.
		goCombo.GetComponent<UIWidget>().depth = 20 + this.m_ComboNumber;
    }

    /// <summary>
    /// Uses the same projection and prefabs as ShowNumber, but with a fixed offset of one unit up.
    /// It has no critical case, so critical hits fall to default, and it leaves the combo counter
    /// and ComboMax untouched.
    /// </summary>
    public void ShowPlayerNumber(int number, DAMAGE_TYPE_ENUM damageType, GameObject target)
    {

        Vector3 clickPosition = WorldToScreenPoint(target.transform.localPosition + Vector3.up);
		
        ///点击的屏幕位置，要转化为NGUI的世界坐标
        Vector3 uiNGUIPosition = ScreenToWorldPoint(clickPosition);
        ///把Z轴设为0，Z轴对于NGUI是无效的
        uiNGUIPosition.z = 0;

        GameObject go = null;
        FontShow fontShow = null;
        FONT_COLOR_ENUM c = FONT_COLOR_ENUM.font_color_gray;
        bool isCanAdd = false;
        switch (damageType)
        {
            case DAMAGE_TYPE_ENUM.damage_type_normal:
                go = NGUITools.AddChild(gameObject, prefabTextNormal);

                c = FONT_COLOR_ENUM.font_color_gray;
                fontShow = go.GetComponent<FontShow>();
                fontShow.Show(number, c);
                go.transform.position = uiNGUIPosition;

                fontShow.buildNormal();
                break;
            case DAMAGE_TYPE_ENUM.damage_type_3hit:
                for (int i = font3Hit.Count - 1; i >= 0; i--)
                {
                    FontShowContainer temp = font3Hit[i];
                    if (temp != null && temp.CheckCanAdd(target))
                    {
                        isCanAdd = true;
                        temp.build(number, target, FONT_COLOR_ENUM.font_color_yellow);
                        break;
                    }
                }

                if (!isCanAdd)
                {
                    go = NGUITools.AddChild(gameObject, prefabText3Hit);

                    FontShowContainer container = go.GetComponent<FontShowContainer>();
                    container.build(number, target, FONT_COLOR_ENUM.font_color_yellow);
                    go.transform.position = uiNGUIPosition + new Vector3(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f));
					
                    font3Hit.Add(container);
                }
                break;
            case DAMAGE_TYPE_ENUM.damage_type_skill:
                go = NGUITools.AddChild(gameObject, prefabTextSkill);

                c = FONT_COLOR_ENUM.font_color_purple;
                fontShow = go.GetComponent<FontShow>();
                fontShow.Show(number, c);
                go.transform.position = uiNGUIPosition;
                fontShow.buildNormal();
                break;
            default:
                go = NGUITools.AddChild(gameObject, prefabTextNormal);
                break;
        }
    }

    /// <summary>
    /// Places the miss label one unit above the target and animates it with the same physics float
    /// as a normal hit.
    /// </summary>
    public void ShowMiss(GameObject target)
    {
        Vector3 clickPosition = WorldToScreenPoint(target.transform.localPosition + Vector3.up);

        ///点击的屏幕位置，要转化为NGUI的世界坐标
        Vector3 uiNGUIPosition = ScreenToWorldPoint(clickPosition);
        ///把Z轴设为0，Z轴对于NGUI是无效的
        uiNGUIPosition.z = 0;

        GameObject go = NGUITools.AddChild(gameObject, prefabMissLabel);
        FontShow fontShow = go.GetComponent<FontShow>();
        go.transform.position = uiNGUIPosition;
        fontShow.buildNormal();
    }

    private void Update()
    {
        // Unity's overloaded equality reports destroyed containers as null, and containers destroy
        // themselves after their lifetime. Iterating backwards keeps indices valid while removing.
        for (int i = font3Hit.Count - 1; i >= 0; i--)
        {
            if (font3Hit[i] == null)
                font3Hit.RemoveAt(i);
        }
		
        // The countdown keeps falling after expiry; all that matters is that it stays at or below
        // zero until ShowNumber refills it.
        if ((this.m_ComboTempTime -= Time.deltaTime) <= 0)
        {
            this.m_ComboNumber = 0;
        }
    }

    /// <summary>
    /// Returns viewport coordinates, 0 to 1 across the main camera's view with z as distance from
    /// the camera, not pixel coordinates.
    /// </summary>
    public Vector3 WorldToScreenPoint(Vector3 worldPoint)
    {
        return this.m_MainCamera.WorldToViewportPoint(worldPoint);
    }

    /// <summary>
    /// Expects viewport coordinates, as returned by WorldToScreenPoint, and returns the point in
    /// the UI camera's world space.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 point)
    {
        return this.m_UICamera.ViewportToWorldPoint(point);
    }
}
