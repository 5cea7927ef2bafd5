/*
 * Steps the renderer's main texture offset through a grid of frames at scrollSpeed steps per
 * second.
 */
using UnityEngine;

public class UV_Anim : MonoBehaviour {

    float offsetX;
    float offsetY;

    public int scrollSpeed = 50;

    //设置可水平切换的帧数
    public int countX = 1;

    //设置可垂直切换的帧数
    public int countY = 1;

    void Start () {
     
    }

    void Update () {

        // For example, count 5, countX 4 and countY 2 give offsetX 1.25 and offsetY -0.5.
        float count = Mathf.Floor(Time.time * scrollSpeed);

        //水平偏移
        offsetX = count / countX;

        //垂直偏移
        offsetY = (-(count - count % countX) / countY) / countX;

        GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2(offsetX, offsetY));


    }
}
