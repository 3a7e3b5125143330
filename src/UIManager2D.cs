/*
 * Drives the 2D controls. Awake finds the rotate, move, change and cancel buttons and the five
 * fruit health icons under "UIRoot2D", and Start records the fruits' home positions. Update starts
 * one coroutine per press. mState works as a lock: each coroutine leaves Idle on entry and sets it
 * back on exit, so no second sequence starts while one runs. Rotate and move feed the character's
 * camera every frame while held; change freezes the character while the selection menu is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class UIManager2D : MonoBehaviour {

    [HideInInspector] private World mpWorld;

    // UIRoot2D
    [HideInInspector] private Transform mUIRoot2D;

    // ルートキャラクター選択UI
    [HideInInspector] private UICharaSelect mCharaSelect;

    // データ
    public Sprite[] cFruitsSprite = new Sprite[5];

    // 体力ゲージ
    [HideInInspector] private UIAnimImageEX[] mFruits = new UIAnimImageEX[SequenceData.cMaxStamina];
    /// <summary>
    /// Home anchored positions of the fruits; new fruits fly back to these and adjustFruit snaps to
    /// them.
    /// </summary>
    [HideInInspector] private Vector3[] mFruitOrigin = new Vector3[SequenceData.cMaxStamina];

    // ボタン
    [HideInInspector] private UIButtonEX mButtonChange;
    [HideInInspector] private UIButtonEX mButtonRotate;
    [HideInInspector] private UIButtonEX mButtonMove;
    [HideInInspector] private UIButtonEX mButtonCancel;

    // 変身ボタンのコロりんアイコン
    [HideInInspector] private UIImageEX mButtonChangeCororin;

    [HideInInspector] private Entity mRotateBar;
    [HideInInspector] private Entity mRotateHighlight;
    [HideInInspector] private Entity mRotateButton;
    [HideInInspector] private Entity mMoveArea;

    [HideInInspector] private Entity mMoveButton;

    [HideInInspector] private GameObject mMoveArrows;

    [HideInInspector] private const float cButtonRotateBarMax = 218.0f;
    [HideInInspector] private const float cRotateSpeed = 120.0f;
    [HideInInspector] private const float cButtonMoveAreaMax = 35.0f;
    [HideInInspector] private const float cMoveSpeed = 0.3f;

    [HideInInspector] private UIController mStageClear;

    [HideInInspector] private UIImageEX mLives;

    private EUIState mState;

    public bool isCancelTouched() {
        return mButtonCancel.isTouched();
    }

    private void changeState(EUIState state) {
        mState = state;
    }

    void Awake() {
        mpWorld = Util.GetComponentSafe<World>("_World");

        // UI 全親
        mUIRoot2D = GameObject.Find("UIRoot2D").transform;

        mButtonChange = Util.GetComponentSafe<UIButtonEX>(mUIRoot2D, "ButtonChange");
        mButtonRotate = Util.GetComponentSafe<UIButtonEX>(mUIRoot2D, "ButtonRotate");
        mButtonMove = Util.GetComponentSafe<UIButtonEX>(mUIRoot2D, "ButtonMove");
        mButtonCancel = Util.GetComponentSafe<UIButtonEX>(mUIRoot2D, "ButtonCancel");
        mButtonChangeCororin = new UIImageEX(mButtonChange.transform, "Cororin");

        mRotateBar = new Entity(mButtonRotate.transform.Find("Bar"));
        mRotateHighlight = new Entity(mButtonRotate.transform.Find("Highlight"));
        mRotateButton = new Entity(mButtonRotate.transform.Find("Button"));
        mMoveArea = new Entity(mButtonMove.transform.Find("Area"));
        mMoveButton = new Entity(mButtonMove.transform.Find("Button"));
        mMoveArrows = mUIRoot2D.Find("MoveArrows").gameObject;

        mStageClear = Util.GetComponentSafe<UIController>(mUIRoot2D, "StageClear");

        mLives = new UIImageEX(mUIRoot2D, "Lives");
        // Icons are looked up as "Fruit00" to "Fruit04" under "Lives". UICharaSelect must sit on
        // this same GameObject, since it is fetched with GetComponent and used at once.
        for(int i = 0; i < SequenceData.cMaxStamina; i++) {
            mFruits[i] = new UIAnimImageEX(mLives.getTransform(), "Fruit0" + i);
        }

        mCharaSelect = GetComponent<UICharaSelect>();
        mCharaSelect.setup(mpWorld, mUIRoot2D);
    }

    // Use this for initialization
    void Start () {

        // 各種矢印UIデータ
        mRotateBar.setActive(false);
        mRotateHighlight.setActive(false);
        mMoveArea.setActive(false);
        mMoveArrows.SetActive(false);

        SequenceData data = SequenceData.GetInstance();

        for (int i = 0; i < SequenceData.cMaxStamina; i++) {
            // Must run before adjustFruit, which moves every fruit to mFruitOrigin; called
            // earlier, the origins would still be zero vectors.
            mFruitOrigin[i] = mFruits[i].getPos();
        }
        adjustFruit(data.getStamina(), data.getStaminaFruitsArray());

        mCharaSelect.setupText();
    }
	
	// Update is called once per frame
	void Update () {

        if (mState != EUIState.Idle) { return; }

        // 満身創痍
        if (mpWorld.getCororin().getCharaState() == ECharaState.Debilitated) { return; }

        // The else-if chain gives rotate priority over move, and move over change, when more than
        // one is active in the same frame.
        if (mButtonRotate.isPressed()) {
            mpWorld.getAudio().playSE(ESeID.Click);
            StartCoroutine(seq_Rotate());
        }
        else if (mButtonMove.isPressed()) {
            mpWorld.getAudio().playSE(ESeID.Click);
            StartCoroutine(seq_Move());
        }
        else if (mButtonChange.isTouched()) {
            mpWorld.getAudio().playSE(ESeID.Click);
            StartCoroutine(seq_Change());
        }
    }

    IEnumerator seq_Rotate() {
        var input = mpWorld.getCororin().getInput();
        changeState(EUIState.Rotate);

        mRotateBar.setActive(true);
        mRotateHighlight.setActive(true);
        mButtonChange.setActive(false);
        mButtonMove.setActive(false);

        mRotateHighlight.t.setLocalX(0.0f);
        mRotateButton.t.setLocalX(0.0f);

        while (mButtonRotate.isPressed()) {

            // The press x in UI coordinates is clamped to ±218. For example, x = 109 gives ratio
            // 0.5, and each frame passes -0.5 × 120 × deltaTime to the camera, which is -60
            // degrees per second of target Y rotation.
            float x = (Mathf.Clamp(input.screen2UIPos(input.getPressPosition()).x, -cButtonRotateBarMax, cButtonRotateBarMax));
            mRotateHighlight.t.setLocalX(x);
            mRotateButton.t.setLocalX(x);
            float ratio = x / cButtonRotateBarMax;
            mpWorld.getCororin().getCamera().addTargetRotationY(-ratio * cRotateSpeed * Time.deltaTime);
            yield return null;
        }

        mRotateHighlight.t.setLocalX(0.0f);
        mRotateButton.t.setLocalX(0.0f);
        mRotateBar.setActive(false);
        mRotateHighlight.setActive(false);
        mButtonChange.setActive(true);
        mButtonMove.setActive(true);

        changeState(EUIState.Idle);
    }

    IEnumerator seq_Move() {
        var input = mpWorld.getCororin().getInput();
        changeState(EUIState.Rotate);

        mButtonChange.setActive(false);
        mButtonRotate.setActive(false);
        mMoveArea.setActive(true);
        mMoveButton.setPos(Vec3const.zero);

        // The pre-drag offset is restored on release, and the drag builds new_offset from zero, so
        // the pan lasts only while the button is held.
        var origin_offset = mpWorld.getCororin().getCamera().getTargetOffset();
        var new_offset = Vec3const.zero;

        while (mButtonMove.isPressed()) {

            // 触れた箇所を計算する
            Vector2 pos_base = input.getPressPosition() - (Vector2)mButtonMove.getTransform().position;
            // Offsets outside the pad radius are pulled back onto its edge; dividing first leaves
            // the direction unchanged. For example, (70, 0) has a squared length of 4900, which is
            // over 1225, so it becomes (2, 0), then (1, 0), then (35, 0).
            if (pos_base.sqrMagnitude > Util.Pow2(cButtonMoveAreaMax)) {
                pos_base /= cButtonMoveAreaMax;
                pos_base.Normalize();
                pos_base *= cButtonMoveAreaMax;
            }
            mMoveButton.setPos(pos_base);

            mMoveArrows.SetActive(Time.time % 1.0f < 0.5f);

            // Holding the knob at (35, 0) for one second adds about 35 × 0.3 = 10.5 to the x
            // offset; only x and y reach the camera.
            new_offset += (Vector3)pos_base * cMoveSpeed * Time.deltaTime;
            mpWorld.getCororin().getCamera().setTargetOffset(new_offset.x, new_offset.y);

            yield return null;
        }
        
        mpWorld.getCororin().getCamera().setTargetOffset(origin_offset);
        mButtonChange.setActive(true);
        mButtonRotate.setActive(true);
        mMoveArea.setActive(false);
        mMoveArrows.SetActive(false);
        mMoveButton.setPos(Vec3const.zero);
        changeState(EUIState.Idle);
    }

    IEnumerator seq_Change() {
        changeState(EUIState.Menu);
        mpWorld.getCororin().setFreeze(true);

        mButtonChangeCororin.setActive(false);
        mCharaSelect.invoke();

        // Waits until the menu closes, then one more frame, before rebinding and showing the icon
        // for the now-current character's ID.
        yield return new WaitWhile(() => mCharaSelect.isActive());
        yield return null;

        mpWorld.rebindHam();
        mButtonChangeCororin.setActive(true);
        mButtonChangeCororin.setSprite(mpWorld.getCororinManager().getCororinSprite(mpWorld.getCororin().CororinID));

        mpWorld.getCororin().setFreeze(false);
        changeState(EUIState.Idle);
    }

    public void switchButtons(bool change_to_cancel = true) {
        // The change button gets the inverse of the flag. The cancel button is animated only when
        // switching to cancel, and hideButtonCancel plays that animation in reverse.
        mButtonChange.playAnimation((int)EUIAnim.HideButton, !change_to_cancel);
        if (change_to_cancel) { mButtonCancel.playAnimation((int)EUIAnim.HideButton, false); }
    }

    public void hideButtonCancel() {
        mButtonCancel.playReverseAnimation((int)EUIAnim.HideButton);
    }

    public void addNewFruit(int index, EFruitType fruit, Vector3 begin) {
        // Screen.height / 2 is integer division, so with a height of 720 the start point drops by
        // 360 - 60 = 300 before the flight.
        begin.y -= Screen.height / 2 - 60.0f;
        mFruits[index].setActive(true);
        mFruits[index].setSprite(cFruitsSprite[(int)fruit]);
        mFruits[index].snap();
        StartCoroutine(seq_moveFruit(mFruits[index], begin, mFruitOrigin[index]));
    }

    private IEnumerator seq_moveFruit(UIAnimImageEX fruit, Vector3 begin, Vector3 end) {
        fruit.setPos(begin);
        fruit.resetAnimation((int)EFruitAnim.Sparkle);
        fruit.playAnimation((int)EFruitAnim.Appear, false);

        bool anim_played = false;

        float exit_time = Time.time + 3.0f;
        // Runs a fixed three seconds however far the icon is. Each frame closes 10 × deltaTime of
        // the remaining gap, about a sixth at 60 fps. Sparkle starts once, the first time the
        // squared distance falls under 200, which is about 14 units.
        while (exit_time > Time.time) {
            if (!anim_played) {
                float dist = (end - fruit.getPos()).sqrMagnitude;
                if (dist < 200.0f) {
                    fruit.playAnimation((int)EFruitAnim.Sparkle, false);
                    anim_played = true;
                }
            }
            fruit.setPos(Vector3.Lerp(fruit.getPos(), end, 10.0f * Time.deltaTime));
            yield return null;
        }

    }

    public void removeFruit(int index) {
        mFruits[index].playAnimation((int)EFruitAnim.Appear, true);
        mFruits[index].playAnimation((int)EFruitAnim.Sparkle, true);
    }

    /// <summary>
    /// Snaps every icon home without animation. The first stamina icons are shown with Appear and
    /// Sparkle marked done, and the rest are reset and hidden. A stamina of 0 or less hides all
    /// five; 5 or more shows all.
    /// </summary>
    public void adjustFruit(int stamina) {
        for (int i = 0; i < SequenceData.cMaxStamina; i++) {
            mFruits[i].setPos(mFruitOrigin[i]);
            if (i < stamina) {
                mFruits[i].setActive(true);
                mFruits[i].doneAnimation((int)EFruitAnim.Appear, false);
                mFruits[i].doneAnimation((int)EFruitAnim.Sparkle, false);
            } else {
                mFruits[i].resetAnimation((int)EFruitAnim.Appear);
                mFruits[i].resetAnimation((int)EFruitAnim.Sparkle);
                mFruits[i].setActive(false);
            }

        }
    }

    /// <summary>
    /// fruits needs at least five entries. Invalid entries keep their current sprite, and the
    /// others index cFruitsSprite by enum value.
    /// </summary>
    public void adjustFruit(int stamina, EFruitType[] fruits) {
        for (int i = 0; i < SequenceData.cMaxStamina; i++) {
            if (fruits[i] == EFruitType.Invalid) { continue; }
            mFruits[i].setSprite(cFruitsSprite[(int)fruits[i]]);
            mFruits[i].snap();
        }
        adjustFruit(stamina);
    }

    public void playStageClear() {
        mStageClear.resetAndPlay(false);
    }

}
