/*
 * Returns digit sprites from one flat array, ten per type: type 1, digit 4 is index 14.
 */
using UnityEngine;

public class UIResourceManager : MonoBehaviour {
    public Sprite[] mNumber = new Sprite[20];

    public Sprite getNumber(int num, UINumberType type) {
        return mNumber[num + ((int)type * 10)];
    }
}
