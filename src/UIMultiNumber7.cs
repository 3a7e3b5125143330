/*
 * Shows an integer of up to seven digits with the child images "NumD0" to "NumD6", where NumD0
 * holds the ones digit. Call setup with a resource manager, a sprite type and a digit width before
 * setNumber, which picks each digit's sprite, lays the digits out right to left according to
 * mAlign, and hides the unused ones.
 */
using UnityEngine;

public class UIMultiNumber7 : MonoBehaviour {

    public enum Align {
        Left, Center, Right
    }

    private const int cDigitMax = 7;

    [HideInInspector] private UIResourceManager mpResourceManager;
    [HideInInspector] private UIImageEX[] mNumbers = new UIImageEX[cDigitMax];
    [HideInInspector] private UINumberType mNumberType;
    [HideInInspector] public float mBaseXPos;
    [HideInInspector] private float mNumberWidth;
    [HideInInspector] private int mNumberDigit;
    [HideInInspector] public Align mAlign;

    void Awake() {
        Transform canvas = transform;
        for (int i = 0; i < cDigitMax; i++) {
            Transform entity = canvas.Find("NumD" + i);
            if (entity) {
                mNumbers[i] = new UIImageEX(entity);
            }
        }
    }

    // Use this for initialization
    void Start () {
        startImpl();
	}

    protected virtual void startImpl() {
    }

    // Update is called once per frame
    void Update () {
        updateImpl();
    }

    protected virtual void updateImpl() {

    }

    public void setup(UIResourceManager manager, UINumberType type, float width) {
        mpResourceManager = manager;
        mNumberType = type;
        mNumberWidth = width;
        mNumberDigit = 0;
    }

    public void setNumber(int num) {

        mNumberDigit = Util.Digit(num);

        // x is the ones digit's position, and each higher digit sits one width further left. For
        // 123 with width w: Right puts the ones at base; Center puts them at base + w, so the
        // number straddles base; Left puts them at base + 2w, so the hundreds land at base.
        float x = (mAlign == Align.Right) ? mBaseXPos
            : (mAlign == Align.Center) ? mBaseXPos + mNumberWidth * (mNumberDigit - 1.0f) / 2.0f
            : mBaseXPos + mNumberWidth * (mNumberDigit - 1.0f);

        for(int i = 0; i < cDigitMax; i++) {
            if(i < mNumberDigit) {
                int div = (int)Mathf.Pow(10, i);
                // Extracts digit i; for 123 and i = 1, 123 % 100 = 23, and 23 / 10 = 2.
                int nnum = (num % (div * 10)) / div;
                mNumbers[i].setSprite(mpResourceManager.getNumber(nnum, mNumberType));
                mNumbers[i].setPos(new Vector3(x, 0.0f));
                mNumbers[i].setActive(true);
                x -= mNumberWidth;
            } else {
                mNumbers[i].setActive(false);
            }
        }

    }

    public void setColor(Color color) {
        for (int i = 0; i < cDigitMax; i++) {
            mNumbers[i].setColor(color);
        }
    }

    public int getDigit() {
        return mNumberDigit;
    }

}
