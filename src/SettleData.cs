/*
 * A plain container for three values, PlayTime, ComboMax and Hp, with no logic.
 */
using UnityEngine;

public class SettleData {


    public float PlayTime
    {
        get;
        set;
    }

    public int ComboMax
    {
        get;
        set;
    }

    public int Hp
    {
        get;
        set;
    }
}
