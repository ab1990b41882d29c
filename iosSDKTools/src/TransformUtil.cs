/*
 * Replaces one component of a Transform's local position, scale or Euler rotation and keeps the
 * others. Each method builds a new Vector3 and assigns it back.
 */
using UnityEngine;

public class TransformUtil
{

    public static void SetX(Transform transform, float x)
    {
        // A whole vector must be assigned because localPosition returns a copy, so setting only
        // its x would not change the Transform.
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }

    public static void SetY(Transform transform, float y)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
    }

    public static void SetZ(Transform transform, float z)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
    }

    public static void SetXY(Transform transform, float x, float y)
    {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }

    public static void SetScale(Transform transform, float scale)
    {
        // Sets all three axes, z included, to the same value. Example: 2 gives (2, 2, 2).
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public static void SetScaleX(Transform transform, float x)
    {
        transform.localScale = new Vector3(x, transform.localScale.y, transform.localScale.z);
    }

    public static void SetEulerAnglesY(Transform transform, float y)
    {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, y, transform.localEulerAngles.z);
    }

    public static void SetEulerAnglesZ(Transform transform, float z)
    {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, z);
    }
}
