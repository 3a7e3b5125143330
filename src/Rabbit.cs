/*
 * Runs the player character as a state machine. changeState resets mStateCount, which both the
 * gauge cycle and the stop check time against. Update dispatches Idle (aim with the mouse), Aim
 * (cycling power gauge) and Shoot. A launch makes the Rigidbody non-kinematic and applies impulse
 * and torque. standup freezes it again and returns to Idle, triggered by a click, by slowing on
 * contact, by a fall trigger or by the star. RabbitUI mirrors each step on screen.
 */
using UnityEngine;
using System.Collections;

public class Rabbit : MonoBehaviour {
	public const float cShootStopMagnitude = 2.0f;
	/// <summary>
	/// Used twice: as the length in seconds of one gauge cycle in updateAim, and as the minimum
	/// time in Shoot before OnCollisionStay may stop the roll.
	/// </summary>
	public const float cShootStopCount = cPowerGuageSpeed;
	public const float cPowerGuageSpeed = 2.0f;
	public const float cReadyWaitSec = 0.2f;
	public const float cCameraMaxOffset = 5.0f;			// 視野が拡張する距離
	public const float cStageIntroSec = 4.0f;

	public const int cPlayerMask = 0x0100;				// レイヤー 8
	public const int cGroundMask = 0x0200;				// レイヤー 9

	/// <summary>
	/// Not clamped: each launch subtracts one, so it goes below zero once cLifeMax launches are
	/// spent, and RabbitUI then draws red icons and a negative bonus.
	/// </summary>
	private int mLife = 5;
	private Rigidbody mRigidbody;
	private Transform mTransform;

	private ECharaState mCharaState;
	private float mStateCount;

	private Quaternion mShootRotate = Quaternion.identity;			// 進行方向の向き

	private int mApple;
	private int mAppleScore;

	private World mpWorld;
	private AudioManager mpAudio;
	private RabbitUI mUI;
	private Transform mCameraBase;
	private Vector3 mCameraOffset = Vector3.zero;

	private Vector3 mStartPoint = Vector3.zero;

	public int cLifeMax = 5;
	public float cPushPower = 50.0f;
	public float cJumpPower = 15.0f;

	public void changeState(ECharaState state) {
		mCharaState = state;
		mStateCount = 0.0f;
	}
	public ECharaState getCharaState() {
		return mCharaState;
	}
	public int getAppleNum() {
		return mApple;
	}
	public int getAppleScore() {
		return mAppleScore;
	}
	public int getLife() {
		return mLife;
	}
	public World getWorld() {
		return mpWorld;
	}
	void Awake() {
		mRigidbody = GetComponent<Rigidbody>();
		mTransform = transform;
		mpWorld = Util.GetComponentSafe<World>("World");
		mpAudio = mpWorld.getAudio();
		mUI = GetComponent<RabbitUI>();
		mCameraBase = Util.GetComponentSafe<Transform>("CameraBase");
	}
	void Start () {
		mUI.clearWedge();
		// Lifts Unity's default spin cap so the launch torque in seq_Shoot is not clipped.
		mRigidbody.maxAngularVelocity = Mathf.Infinity;
		mLife = cLifeMax;
		mShootRotate = Quaternion.Euler(0, 102.0f, 0);
		// Respawn point used when the character enters a trigger tagged Hell.
		mStartPoint = mTransform.position;

		StartCoroutine(seq_stageIntro());
		fixRigidBody();
		mpAudio.startBGM();
	}

	IEnumerator seq_stageIntro() {
		changeState(ECharaState.Intro);
		GameObject star = GameObject.Find("Star");
		Vector3 star_pos = star.transform.position;
		mCameraBase.position = star_pos;
		yield return new WaitForSeconds(0.4f);
		float t = 0.0f;
		while(t < cStageIntroSec) {
			t += Time.deltaTime;
			// FixedUpdate leaves the camera alone while the state is Intro, so only this loop
			// moves it here.
			mCameraBase.position = Vector3.Lerp(star_pos, mTransform.position + mCameraOffset, Ease.InOutQuad(0, 1,  Util.GetRatio(t, cStageIntroSec)));
			yield return new WaitForFixedUpdate();
		}
		mUI.showHams();
		changeState(ECharaState.Idle);
	}
	void Update() {
		// Intro and Freeze have no case, so input is ignored in them.
		switch(mCharaState) {
			case ECharaState.Idle:
				updateIdle();
				break;
			case ECharaState.Aim:
				updateAim();
				break;
			case ECharaState.Charge:	// seq_Shoot の待ち
				updateReady();
				break;
			case ECharaState.Shoot:
				updateShoot();
				break;
		}
		mStateCount += Time.deltaTime;
	}
	void FixedUpdate() {
		if(getCharaState() != ECharaState.Intro) {
			// Each step covers a share 10×deltaTime of the remaining gap, e.g. about 0.2 at 0.02
			// s, giving a smoothed follow.
			mCameraBase.position = Vector3.Lerp(mCameraBase.position, mTransform.position + mCameraOffset, 10 * Time.deltaTime);
			mUI.setHamShadow(mTransform.position);
		}
	}
	// 狙う前の状態
	public void updateIdle() {
		if(Input.GetMouseButton(0) || Input.GetMouseButton(1)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 1000.0f, cGroundMask)) {
				Vector3 dir = hit.point - mTransform.position;
				dir.y = 0.0f;
				// Converts the math angle from +X into Unity's clockwise yaw from +Z: a direction
				// (0,0,1) gives 0°, and (1,0,0) gives 90°.
				mShootRotate = Quaternion.Euler(0, -(Mathf.Atan2(dir.z, dir.x) - Mathf.PI * 0.5f) * Mathf.Rad2Deg, 0);
				mUI.setWedge(mTransform.position, mShootRotate);
			}
			if(Input.GetMouseButtonDown(0)) {
				mpAudio.playSE(ESeID.Click);
			}
			fixRigidBody();
			mCameraOffset = Vector3.Lerp(mCameraOffset, mShootRotate * new Vector3(0, 0, cCameraMaxOffset), 1 * Time.deltaTime);
		} else if(Input.GetMouseButtonUp(0)) {
			changeState(ECharaState.Aim);
			mpAudio.playSE(ESeID.aiming);
		} else {
			// Returns the view offset ten times faster than holding a button pushes it out.
			mCameraOffset = Vector3.Lerp(mCameraOffset, Vector3.zero, 1 * Time.deltaTime * 10);
		}
		mTransform.rotation = Quaternion.Slerp(mTransform.rotation, mShootRotate, 30 * Time.deltaTime);
	}
	// ゲージを作って進行方向を決めている状態
	public void updateAim() {
		// s runs from 0 to 3 over each cShootStopCount-second cycle, e.g. mStateCount 2.5 gives
		// (2.5 % 2) × 1.5 = 0.75; jump, power and gauge are each shaped from the unit segments
		// 0–1, 1–2 and 2–3 of s.
		float s = (mStateCount % cShootStopCount) * (3.0f/cShootStopCount);
		float jump = Ease.InOutQuad(0,1 ,Util.GetRatio(s, 0, 1) - Util.GetRatio(s, 1, 2));
		float power = Ease.InOutQuad(0.1f,1 ,Mathf.Sin(Util.GetRatio(s, 0, 1) * Mathf.PI) * 0.4f + Util.GetRatio(s, 1, 2) - Util.GetRatio(s, 2, 3));

		float guage = Ease.InOutQuad(0,1 ,Util.GetRatio(s, 0, 1) - Util.GetRatio(s, 2, 3));
		mUI.setGuage(jump, guage);

		// Left click fires with whatever jump and power the cycle is at; right click cancels back
		// to Idle.
		if(Input.GetMouseButtonDown(0)) {
			shoot(jump, power);
		} else if(Input.GetMouseButtonDown(1)) {
			mUI.hideGuage();
			changeState(ECharaState.Idle);
		}
	}

	public void shoot(float jump, float power) {
		// Charge holds the ready wait, so no click starts a second launch or cancels this one.
		changeState(ECharaState.Charge);
		StartCoroutine(seq_Shoot(jump, power));
	}

	IEnumerator seq_Shoot(float jump, float power) {
		yield return new WaitForSeconds(cReadyWaitSec);

		unfixRigidBody();
		// Jump sets the upward part and power the forward part, e.g. jump 1 and power 0.5 give (0,
		// 15, 25), which mShootRotate then turns to the aimed heading.
		Vector3 shoot_power = new Vector3(0, jump * cJumpPower, power * cPushPower);
		mRigidbody.AddForce(mShootRotate * shoot_power, ForceMode.Impulse);
		// Spins about the heading's right axis so the body rolls forward.
		mRigidbody.AddTorque(mShootRotate * Vector3.right * 20.0f, ForceMode.Impulse);
		mpAudio.playSE(ESeID.Shoot0);
		mLife -= 1;		// ライフ減らす
		mUI.setLife(mLife);
		mUI.hideGuage();
		mUI.clearWedge();
		changeState(ECharaState.Shoot);
	}
	// 発射待ち：入力は受けない
	public void updateReady() {
	}

	public void updateShoot() {
		if(Input.GetMouseButtonDown(0)) {
			standup();
		}
	}
	///////////// 判定

	void OnCollisionEnter(Collision col) {
		if(getCharaState() == ECharaState.Shoot) {
			mpAudio.playSE(ESeID.jump00);
		}
	}
	void OnTriggerEnter(Collider other) {
		// Only tags containing Item reach the switch; other item tags do nothing.
		if(other.tag.Contains("Item")) {
			switch(other.tag) {
				case "ItemApple":
					mApple += 1;
					// The nth apple is worth n×100, so three apples score 100 + 200 + 300 = 600.
					mAppleScore += mApple * 100;
					mUI.gainScore(mApple * 100, mTransform.position);
					Destroy(other.gameObject);
					mpAudio.playSE(ESeID.pick);
					break;

				case "ItemStar":
					standup();
					// Freeze has no Update case, so input stops for the rest of the stage.
					changeState(ECharaState.Freeze);
					mpAudio.playSE(ESeID.star);
					StartCoroutine(stageClear(other.transform));
					break;
			}
		} else if(other.tag == "Hell") {
			// Sends the character back to the start without restoring the life spent.
			mTransform.position = mStartPoint;
			standup();
		}
	}
	void OnCollisionStay(Collision col) {
		// Stops a roll only after cShootStopCount seconds in Shoot, and only once speed during
		// contact drops under cShootStopMagnitude.
		if(getCharaState() == ECharaState.Shoot && mStateCount >= cShootStopCount) {
			if(mRigidbody.velocity.magnitude < cShootStopMagnitude) {
				standup();
			}
		}
	}

	IEnumerator stageClear(Transform star) {
		Vector3 star_up = star.position;
		star_up.y = mTransform.position.y + 2;
		float now = Time.time;
		// For half a second, each frame moves the star a share 8×deltaTime of the way to two units
		// above the character.
		while(now + 0.5f > Time.time) {
			Vector3 star_pos = star.position;
			star.position = Vector3.Lerp(star_pos, star_up, 8 * Time.deltaTime);
			yield return null;
		}
		mpAudio.playClearJingle();
		yield return new WaitForSeconds(2.0f);
		mUI.showScore();
	}

	// うさぎを止める
	public void standup() {
		// Reads velocity before fixRigidBody zeroes it, so the next aim starts facing the
		// level direction of travel; with zero velocity the old heading stays.
		if(mRigidbody.velocity.sqrMagnitude > 0) {
			mShootRotate = Quaternion.LookRotation(Util.getFixedY(mRigidbody.velocity, 0).normalized);
		}
		fixRigidBody();
		changeState(ECharaState.Idle);
	}
	// うさぎを動かないようにして止める
	private void fixRigidBody() {
		// Kinematic keeps gravity and contacts from moving the body until unfixRigidBody.
		mRigidbody.isKinematic = true;
		mRigidbody.velocity = Vector3.zero;
		mRigidbody.angularVelocity = Vector3.zero;
	}
	// 動けるようにする
	private void unfixRigidBody() {
		mRigidbody.isKinematic = false;
	}
}
