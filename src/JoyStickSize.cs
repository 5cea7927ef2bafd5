/*
 * Axis-aligned rectangle, -100..100 on both axes by default. It offers an edge-inclusive point
 * test plus width and height, e.g. a default width of 200.
 */
using System;
using UnityEngine;

[Serializable()]
public class JoyStickSize
{
    public float minX = -100;
    public float minY = -100;
    public float maxX = 100;
    public float maxY = 100;

    public bool containsPosition(Vector2 point)
    {
        if (point.x < minX || point.x > maxX || point.y < minY || point.y > maxY)
        {
            return false;
        }

        return true;
    }

    public float getWidth()
    {
        return (maxX - minX);
    }

    public float getHeight()
    {
        return (maxY - minY);
    }
}
