/*
 * Wraps a UI element's RectTransform with its Image, GameObject and an optional "SubText" Text, so
 * callers can move, scale, tint, fill and show or hide it through one object. Both constructors
 * find the RectTransform and then run setup, which derives the other references from it. The
 * active state is also kept in a cached flag, so repeated show or hide requests can be skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageEX {
    private Image mImage;
    private RectTransform mTransform;
    private GameObject mEntity;
    private Text mSubText;
    public UIImageEX child;
    /// <summary>
    /// Starts true whatever the GameObject's real state is; only setActive and setActiveCheck
    /// update it, so toggling the GameObject directly leaves this flag stale.
    /// </summary>
    private bool mIsActive = true;
    public UIImageEX(Transform _t) {
        mTransform = _t.GetComponent<RectTransform>();
        setup();
    }
    /// <summary>
    /// If the path finds nothing, mTransform stays null, setup fills nothing, and any member that
    /// touches the transform, image or entity will throw.
    /// </summary>
    public UIImageEX(Transform _parent, string addr) {
        Transform tmp = _parent.Find(addr);
        if (tmp) {
            mTransform = tmp.GetComponent<RectTransform>();
        }
        setup();
    }
    protected virtual void setup() {
        if (mTransform) {
            mImage = mTransform.GetComponent<Image>();
            mEntity = mTransform.gameObject;
            Transform subtext = mTransform.Find("SubText");
            if (subtext) { mSubText = subtext.GetComponent<Text>(); }
        }

    }
    public RectTransform getTransform() { return mTransform; }
    public GameObject getEntity() { return mEntity; }
    public void setActive(bool b) {
        mEntity.SetActive(b);
        mIsActive = b;
    }
    /// <summary>
    /// Calls SetActive only when the request differs from the cached flag, so it can be called
    /// every frame; if the object was toggled elsewhere, the call can be skipped wrongly.
    /// </summary>
    public void setActiveCheck(bool b) {
        if (mIsActive != b) {
            mEntity.SetActive(b);
            mIsActive = b;
        }
    }
    public bool isActive() { return mIsActive; }
    public bool isActiveSelf() { return mEntity.activeSelf; }
    public void setPos(Vector2 pos) { mTransform.anchoredPosition = pos; }
    public void setPosX(float pos) { mTransform.anchoredPosition = new Vector2(pos, mTransform.anchoredPosition.y); }
    public void setPosY(float pos) { mTransform.anchoredPosition = new Vector2(mTransform.anchoredPosition.x, pos); }
    public Vector3 getPos() { return mTransform.anchoredPosition; }
    public Vector3 getOriginPos() { return mTransform.position; }
    public void setRot(Vector3 rot) { mTransform.localRotation = Quaternion.Euler(rot); }
    public void setRot(float zangle) { mTransform.localRotation = Quaternion.Euler(0f, 0f, zangle); }
    public Vector3 getScale() { return mTransform.localScale; }
    public void setScale(Vector3 scale) { mTransform.localScale = scale; }
    public void setScale(float scale) { mTransform.localScale = new Vector3(scale, scale, scale); }
    public void setSprite(Sprite sprite) { mImage.sprite = sprite; }
    public void snap() { mImage.SetNativeSize(); }
    public void setSize(Vector2 size) { mTransform.sizeDelta = size; }
    public Vector2 getSize() { return mTransform.sizeDelta; }
    public void setColor(Color color) { mImage.color = color; }
    public Color getColor() { return mImage.color; }
    public void setSubText(string text) { mSubText.text = text; }
    public void setFill(float ratio) { mImage.fillAmount = ratio; }
    /// <summary>
    /// Creates the child only on the first successful lookup; later calls keep that child even when
    /// a different name is passed.
    /// </summary>
    public void setupChild(string childname) {
        if (child == null) {
            Transform t = getTransform().Find(childname);
            if (t) {
                child = new UIImageEX(t);
            }
        }
    }
}
