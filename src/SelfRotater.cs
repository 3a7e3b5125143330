/*
 * Spins its object every frame about a local axis, optionally from a random yaw.
 */
using UnityEngine;

public class SelfRotater : MonoBehaviour {
    public float cRotateSpeed = 1.0f;
    public Vector3 cAxis = new Vector3(0.0f, 1.0f, 0.0f);
    public bool cIsRandomStart = false;

    [HideInInspector] private Transform mTransform;

    // Use this for initialization
    void Start() {
        mTransform = transform;
        if (cIsRandomStart) {
            // The int overload of Random.Range excludes 360, so the yaw is a whole degree from 0
            // to 359.
            mTransform.rotation = Quaternion.Euler(0.0f, Random.Range(0, 360), 0.0f);
        }
    }

    // Update is called once per frame
    void Update() {
        // Speed 1 turns 50 degrees per second.
        mTransform.Rotate(cAxis, cRotateSpeed * Time.deltaTime * 50.0f);
    }
}
