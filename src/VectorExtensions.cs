/*
 * Vector helpers: copies of a Vector3 with one component replaced, and a 2D blend that
 * interpolates length and angle separately.
 */
using UnityEngine;

public static class VectorExtensions 
{
	public static Vector3 WithX(this Vector3 vector, float x) 
    {
        vector.x = x;
		return vector;
    }

    public static Vector3 WithY(this Vector3 vector, float y) 
    {
        vector.y = y;
		return vector;
    }

	public static Vector3 WithZ(this Vector3 vector, float z) 
    {
		vector.z = z;
		return vector;
    }

    public static Vector2 Slerp2d(this Vector2 from, Vector2 to, float v)
    {
        if (from.sqrMagnitude is 0)
        {
            from = to * v;
        }
        else
        {
            // Example: from (1,0) to (0,2) at v=0.5 gives length 1.5, then a 45° turn, ending at
            // about (1.06, 1.06).
            from = from.normalized * (to.magnitude * v + from.magnitude * (1 - v));
        }

        float angle = Vector2.SignedAngle(from, to);
        return Quaternion.Euler(0, 0, angle * v) * from;
    }
}
