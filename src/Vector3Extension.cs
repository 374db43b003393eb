/*
 * Vector3 is a struct passed by value, so each method edits a copy: p.SetY(0) returns the changed
 * vector and leaves p as it was.
 */
using UnityEngine;

/// <summary>
/// Vector3 的单分量修改: 返回替换了一个分量的副本 (调用处只引用 UnityEngine, 故放在全局命名空间).
/// </summary>
public static class Vector3Extension
{
    public static Vector3 SetX(this Vector3 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector3 SetY(this Vector3 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }
}
