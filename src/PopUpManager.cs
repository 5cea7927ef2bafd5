/*
 * Base class for the purchase pop-ups: it holds the shared onPurchase callback, and Unity's Start
 * places and scales the pop-up and sets its exit button, price and button label from
 * PurchaseManager's SDK state.
 */
using UnityEngine;
using System;

public class PopUpManager : GameCtrlBase {

    /// <summary>
    /// Every Start overwrites this, so it points to the pop-up that started most recently.
    /// </summary>
    public static PopUpManager instance;

    public Action onPurchase;

    void Start ()
    {
        instance = this;

        this.transform.localPosition = new Vector3 (0f, 0f, -1000f);
        this.transform.localScale = Vector3.one * 1.2f;

        PurchaseManager.GetSDKState();

        // Only an sdk of 0 shows the exit button at once; any other value hides it, sets its alpha
        // to 0 and plays its TweenColor.
        if (PurchaseManager.sdk == 0)
        {
            if (this["exit"].target != null)
            {
                this["exit"].Set(true);
                this["exit"].target.GetComponent<UISprite>().alpha = 1f;
            }
            this["price"].Set((float)1);
            this["btnlabel"].Set("购买");
        }
        else
        {
            if (this["exit"].target != null)
            {
                this["exit"].Set(false);
                this["exit"].target.GetComponent<UISprite>().alpha = 0f;
                this["exit"].target.GetComponent<TweenColor>().PlayForward ();
            }
            this["price"].Set((float)0.6);
            this["btnlabel"].Set("领取");
        }
    }

    /// <summary>
    /// Reactivates the exit widget that Start turns off on the non-zero SDK path.
    /// </summary>
    public void OnTweenFinished ()
    {
        this["exit"].Set(true);
    }
}
