using UnityEngine;
using System;

internal static class MyUtils
{
    // Rotate given point around given pivot
    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot;                   // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir;          // rotate it
        point = dir + pivot;                           // calculate rotated point
        return point;                                  // return it
    }

    public static string DateToString(DateTime dateTime)
    {
        return dateTime.Day + "." + dateTime.Month + "." + dateTime.Year;
    }
}
