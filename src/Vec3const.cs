/*
 * Named direction vectors for shared use. They are plain static fields, not readonly, so any
 * assignment to one is seen by every reader, including the move sequence that resets the pad knob
 * with zero.
 */
using UnityEngine;

/*------------------------------------
 * Vec3const - 各方向ベクトルを定数化
--------------------------------------*/
public class Vec3const {
    public static Vector3 up = new Vector3(0f, 1f, 0f);
    public static Vector3 down = new Vector3(0f, -1f, 0f);
    public static Vector3 left = new Vector3(-1f, 0f, 0f);
    public static Vector3 right = new Vector3(1f, 0f, 0f);
    public static Vector3 forward = new Vector3(0f, 0f, 1f);
    public static Vector3 back = new Vector3(0f, 0f, -1f);
    public static Vector3 zero = new Vector3(0f, 0f, 0f);
    public static Vector3 one = new Vector3(1f, 1f, 1f);
}
