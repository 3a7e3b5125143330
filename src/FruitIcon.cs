/*
 * Pairs a UIImageEX wrapper with a stored position and declares no methods.
 */
using UnityEngine;

public class FruitIcon {

    private UIImageEX img;
    private Vector3 origin;

}
