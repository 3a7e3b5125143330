/*
 * Defines an integer pair and a wrapper that keeps a GameObject and its Transform together for
 * showing, hiding and local placement.
 */
using UnityEngine;

/*------------------------------------
 * Vec2Int - 持ち歩き用座標変換
 *------------------------------------
2017/02/07
--------------------------------*/
public struct Vec2Int {
    public int x;
    public int y;

    public Vec2Int(int in_x, int in_y) {
        x = in_x;
        y = in_y;
    }
}

/*------------------------------------
 * Entity - 各種パーツ用兼用クラス
 *------------------------------------
移動したくないUIの管理クラス
--------------------------------*/
public class Entity {
    public GameObject obj;
    public Transform t;

    public Entity(GameObject _obj) {
        obj = _obj;
        t = obj.transform;
    }

    public Entity(Transform _t) {
        t = _t;
        obj = t.gameObject;
    }

    /// <summary>
    /// The name-based constructors use the Find result at once, so a missing child throws here.
    /// </summary>
    public Entity(string name, GameObject _parent) {
        t = _parent.transform.Find(name);
        obj = t.gameObject;
    }

    public Entity(string name, Transform _parent) {
        t = _parent.Find(name);
        obj = t.gameObject;
    }

    public void setActive(bool b) {
        obj.SetActive(b);
    }

    /// <summary>
    /// Writes localPosition, unlike UIImageEX.setPos, which writes the anchored position.
    /// </summary>
    public void setPos(Vector3 pos) {
        t.localPosition = pos;
    }

    public void setRot(Quaternion rot) {
        t.localRotation = rot;
    }

    public Transform getTransform() { return t; }
}
