/*
 * Owns the scene-space aiming aids: a power gauge on its own canvas, a plane marker, twenty
 * forecast arrows, one end wedge and a blob shadow. Awake finds the gauge pieces. Start
 * instantiates the prefabs as children of this object and hides the gauge, so the arrow, plane and
 * shadow methods work only after Start. Callers place arrows by index and then clear them all
 * together.
 */
using UnityEngine;

public class UIManagerCH : MonoBehaviour {
    // 3D世界にインスタンス化するもの
    public GameObject pfCororinPlane;
    public GameObject pfForecastArrow;
    public GameObject pfWedgeBig;
    public GameObject pfBlobShadow;

    /// <summary>
    /// Size of the arrow pool; setArrow indexes must be 0 to 19.
    /// </summary>
    const int cWedgeMax = 20;

    // プレハブ
    [HideInInspector] private Transform mRootCanvas;
    [HideInInspector] private Entity mCororinPowerCircle;
    [HideInInspector] private UIImageEX mCororinPowerEnergy;
    [HideInInspector] private GameObject mCororinPlane;
    [HideInInspector] private Entity[] mArrows = new Entity[cWedgeMax];
    [HideInInspector] private GameObject mWedge;
    [HideInInspector] private Transform mBlobShadow;

	// Use this for initialization
	void Awake () {

        mRootCanvas = transform.Find("Canvas");
        mCororinPowerCircle = new Entity(mRootCanvas.Find("GuageCircle"));
        mCororinPowerEnergy = new UIImageEX(mCororinPowerCircle.getTransform(), "Energy");
        
    }

    private void Start() {
        mCororinPlane = Instantiate(pfCororinPlane, transform);
        mCororinPlane.SetActive(false);

        for(int i = 0; i < cWedgeMax; i++) {
            mArrows[i] = new Entity(Instantiate(pfForecastArrow, transform));
            mArrows[i].setActive(false);
        }

        mWedge = Instantiate(pfWedgeBig, transform);
        mWedge.SetActive(false);

        mBlobShadow = Instantiate(pfBlobShadow, transform).transform;

        // 環境の初期化
        setGuageVisible(false);
    }

    public void setGuageVisible(bool b) {
        mCororinPowerCircle.setActive(b);
    }

    /// <summary>
    /// Opening the gauge always restarts it at zero before placing it.
    /// </summary>
    public void setGuagePosition(Vector3 position) {
        setPowerGuage(0.0f);
        setGuageVisible(true);
        mCororinPowerCircle.setPos(position);
    }

    /// <summary>
    /// Scales the energy disc by ratio and tints it. Hue moves linearly from 170 to 60 as ratio
    /// goes from 0 to 1, and is divided by 359 into Unity's 0–1 hue range; for example, ratio 0.5
    /// gives 115 / 359 ≈ 0.32. Saturation and value stay fixed, and alpha is 0.5.
    /// </summary>
    public void setPowerGuage(float ratio) {
        // エネルギーゲージから変更するよ
        mCororinPowerEnergy.setScale(ratio);
        // max: 170.0f, min: 60.0f
        var col = Color.HSVToRGB(Ease.Linear(170.0f, 60.0f, ratio) / 359.0f, 120.0f / 255.0f, 242.0f / 255.0f);
        col.a = 0.5f;
        mCororinPowerEnergy.setColor(col);
    }

    public void showCororinPlane(Vector3 position) {
        mCororinPlane.SetActive(true);
        mCororinPlane.transform.position = position;
    }

    public void hideCororinPlane() {
        mCororinPlane.SetActive(false);
    }

    /// <summary>
    /// With is_end, the single wedge is placed and index is ignored; otherwise the pooled arrow at
    /// index is shown.
    /// </summary>
    public void setArrow(int index, Vector3 position, Quaternion rotation, bool is_end = false) {
        if (is_end) {
            mWedge.SetActive(true);
            mWedge.transform.SetPositionAndRotation(position, rotation);
        } else {
            mArrows[index].setActive(true);
            mArrows[index].t.SetPositionAndRotation(position, rotation);
        }
    }

    public void clearArrows() {
        for (int i = 0; i < cWedgeMax; i++) {
            mArrows[i].t.position = new Vector3(-1000.0f, 0.0f, 0.0f);
            mArrows[i].setActive(false);
        }
        mWedge.SetActive(false);
    }

    public void updateBlobShadow(Vector3 pos) {
        mBlobShadow.position = pos;
    }

}
