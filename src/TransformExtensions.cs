/*
 * Rewrites a transform's world position or local scale through a function, returning the transform
 * so calls can be chained.
 */
using System;
using UnityEngine;

public static class TransformExtensions
{
    public static Transform ModifyPosition(this Transform transform, Func<Vector3, Vector3> func)
    {
        transform.position = func(transform.position);
        return transform;
    }

    public static Transform ModifyLocalScale(this Transform transform, Func<Vector3, Vector3> func)
    {
        var localScale = transform.localScale;
        transform.localScale = func(localScale);
        return transform;
    }
}
