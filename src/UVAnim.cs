using UnityEngine;

// scrollSpeed变化越快 ，滚动的 速度越快
public class UVAnim : MonoBehaviour
{
    //The values that store the current scroll position we set on the material
    private float offsetX;
    private float offsetY;
    //The Renderer component used for obtaining a reference for the material
    private Renderer render;
    public int scrollSpeed = 50; //play speed
    public int countX = 1;
    public int countY = 1;

    void Start()
    {
        //Obtain the Renderer component attached to this Game Object
        render = GetComponent<Renderer>();
    }

    void Update()
    {
        //Obtain the current value of the elapsed time, multiplied by the scroll speed,
        // and derive the X and Y offsets from it
       
        float time = Mathf.Floor(Time.time * scrollSpeed);
        offsetX = time / countX;
        // Steps down one row each time the frame count passes a multiple of countX, for
        // sprite-sheet style scrolling.
        offsetY = -(time - time % countX) / countY / countX;

        //Set the material's texture offset to the values stored in the offset variables
        render.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));

        // These resets act on the fields only after the offset is applied; Update recomputes both
        // from Time.time next frame.
        if (offsetX >100 || offsetX < -100) 
        {
            offsetX = 0;
        }

        if (offsetY > 100 || offsetY < -100)
        {
            offsetY = 0;
        }
    }
}
