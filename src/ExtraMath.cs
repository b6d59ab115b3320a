/*
 * Wraps radian angles into roughly minus pi to pi and turns 2D vectors a quarter-turn clockwise.
 */
using UnityEngine;

public class ExtraMath
{
    public static float NormalizeAngle(float angle)
    {
        float pi = Mathf.PI;
        if (angle >= 0)
            return (angle + pi) % (2 * pi) - pi;
        else
            return -((-angle+ pi) % (2 * pi) - pi);
    }

    public static Vector2 RotateRight(Vector2 v)
    {
        return new Vector2(v.y, -v.x);
    }
}
