/*
 * Holds hue, saturation and value as floats and converts them to a Color through Util.GetHSVColor.
 */
using UnityEngine;

/*------------------------------------
 * ColorHSV - HSVを扱いやすくするやつ
--------------------------------------*/
public class ColorHSV {
    public float h;
    public float s;
    public float v;

    public ColorHSV(float _h, float _s, float _v) {
        h = _h;
        s = _s;
        v = _v;
    }

    public Color GetColor() { return Util.GetHSVColor(this); }
}
