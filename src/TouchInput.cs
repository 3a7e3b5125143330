/*
 * Reduces the first touch to a per-call state (first frame down, held, first frame up, or
 * released) and derives tap, double tap and flick results from it. The user must call updateInput
 * once per frame; the getters report what the last call found. Positions are kept in screen pixels
 * and in a 640×1136 base space, scaled by the ratio Start computes. clearInput mutes input until a
 * new finger goes down.
 */
using UnityEngine;

public class TouchInput : MonoBehaviour {
	/// <summary>
	/// A new touch counts as a double tap when it begins less than 0.2 s after the previous one
	/// began.
	/// </summary>
	public const float cDoubleTapSec = 0.2f;
	public const float cScreenWBase = 640;
	public const float cScreenHBase = 1136;
	// 元の座標
	private Vector2 mTouchPosition = Vector2.zero;
	private Vector2 mTouchPositionBased = Vector2.zero;
	private Vector2 mPressPosition = Vector2.zero;
	private Vector2 mPressPositionBased = Vector2.zero;
	private Vector2 mDeltaPosition = Vector2.zero;
	private Vector2 mDeltaPositionBased = Vector2.zero;

	private int mPressCount;
	private bool mIsTouched;
	private bool mIsReleased;
	private bool mIsFlicked;
	private bool mIsSecondTouch;
	private bool mIsDoubleTapped;
	private float mLastTouchSec;

	private bool mIsDisableAll;

	// パラメータ
	private ETouchState mLastTouchState = ETouchState.Released;
	private EDirec mFlickVec = EDirec.invalid;
	private int mScreenWHalf = 1;
	private int mScreenHHalf = 1;
	private  float mScreenRatio = 1.0f;

	/////////// 受け渡し
	public bool isTouched() {
		return mIsTouched;
	}
	public bool isReleased() {
		return mIsReleased;
	}
	public bool isPressed() {
		// True only on the first call of a touch, when the count has just been set to 1.
		return mPressCount == 1;
	}
	public bool isPressing() {
		return mPressCount > 0;
	}
	public int getPressCount() {
		return mPressCount;
	}
	public Vector2 getTouchPosition() {
		return mTouchPosition;
	}
	public Vector2 getTouchPositionBased() {
		return mTouchPositionBased;
	}
	public Vector2 getPressPosition() {
		return mPressPosition;
	}
	public Vector2 getPressPositionBased() {
		return mPressPositionBased;
	}
	public Vector2 getDeltaPosition() {
		return mDeltaPosition;
	}
	public Vector2 getDeltaPositionBased() {
		return mDeltaPositionBased;
	}

	public bool isFlicked() {
		return mIsFlicked;
	}
	public bool isFlickedMulti() {
		return mIsFlicked && mIsSecondTouch;
	}
	public Vector2 getFlickVec() {
		// Latest position minus the touch's start, the same vector updateInput uses for the flick
		// test.
		return mPressPosition - mTouchPosition;
	}
	public EDirec getFlickDirec() {
		return mFlickVec;
	}
	public bool isDoubleTapped() {
		return mIsDoubleTapped;
	}
	// 処理を止める else文にはしない
	public void clearInput() {
		mIsDisableAll = true;
		mPressCount = 0;
		mIsTouched = mIsReleased = mIsFlicked = mIsSecondTouch = mIsDoubleTapped = false;
	}
	public void clearTouched() {
		mPressCount = 0;
		mIsTouched = mIsReleased = mIsFlicked = mIsSecondTouch = false;
	}
	// ゲーム画面の正規化サイズ
	public int getSWHalf() {
		return mScreenWHalf;
	}
	public int getSHHalf() {
		return mScreenHHalf;
	}
	public float getScreenRatio() {
		return mScreenRatio;
	}
	public float getScreenRatio(float value) {
		// Divides, turning a base-space length back into pixels.
		return value / mScreenRatio;
	}
	public Vector2 getCenteredBased(Vector2 pos) {
		pos.x -= (cScreenWBase / 2);
		pos.y -= (cScreenHBase / 2);
		return pos;
	}
	// 中央を基準に座標を調整する
	public Vector2 getCentered(Vector2 pos) {
		pos.x -= mScreenWHalf;
		pos.y -= mScreenHHalf;
		return pos;
	}
	public Vector2 screen2UIPos(Vector2 pos) {
		pos.x -= mScreenWHalf;
		pos.y -= mScreenHHalf;
		pos *= mScreenRatio;
		return pos;
	}
	void Start() {
 		mScreenWHalf = Screen.width / 2;
		mScreenHHalf = Screen.height / 2;

		float width_ratio = cScreenWBase / Screen.width;
		float height_ratio = cScreenHBase / Screen.height;

		// Example: 1080×1920 gives 640/1080 ≈ 0.593 and 1136/1920 ≈ 0.592, so the ratio is about
		// 0.593; pixels multiplied by it become base units.
		mScreenRatio = Mathf.Max(width_ratio, height_ratio);
	}
	/////////// 更新
	public void updateInput() {
		ETouchState now_state = mLastTouchState;
		Vector2 touch_pos;

		if(Input.touchCount == 0) {
			// With no touches, the first empty call reports Up and later calls report Released.
			now_state = (now_state < ETouchState.Up)? ETouchState.Up: ETouchState.Released;
			touch_pos = Vector2.zero;
		} else {
			Touch touch = Input.touches[0];

			TouchPhase phase = touch.phase;
			// While muted, Stationary and Moved count as lifted, so a finger held across
			// clearInput must be raised and put down again.
			if(phase == TouchPhase.Began || ((phase == TouchPhase.Stationary || phase == TouchPhase.Moved) && mIsDisableAll == false)) {
			if(now_state >= ETouchState.Up) {
					now_state = ETouchState.Touch;
				} else {
					now_state = ETouchState.Press;
				}
			} else {
				if(now_state <= ETouchState.Press) {
					now_state = ETouchState.Up;
				} else {
					now_state = ETouchState.Released;
				}
			}
			touch_pos = touch.position;
		}
		// 処理を止める
		if(mIsDisableAll) {
			// Only a fresh Touch ends the mute; every other state is forced to Released.
			if(now_state == ETouchState.Touch) {
				mIsDisableAll = false;
			} else {
				now_state = ETouchState.Released;
			}
		}
		// タッチ判定
		if(now_state == ETouchState.Touch) {
			mPressCount = 1;
			mPressPosition = mTouchPosition = touch_pos;
			mDeltaPosition = Vector2.zero;
			mIsTouched = true;
			mIsFlicked = mIsSecondTouch = mIsReleased = false;
			mFlickVec = EDirec.invalid;
			// mLastTouchSec holds the start time of the previous touch.
			mIsDoubleTapped = Time.time - mLastTouchSec < cDoubleTapSec;
			mLastTouchSec = Time.time;
		} else if(now_state == ETouchState.Press) {
			mPressCount ++;
			mIsTouched = mIsFlicked = mIsReleased = false;
			// Delta is movement since the previous call, not since the touch began.
			mDeltaPosition = touch_pos - mPressPosition;
			mPressPosition = touch_pos;
			mIsSecondTouch = Input.touchCount > 1;
		} else if(now_state == ETouchState.Up) {
			mPressCount = 0;
			mIsTouched = mIsDoubleTapped = false;
			mIsReleased = true;
			Vector2 backup = mPressPosition;
			mPressPosition = touch_pos;
			mDeltaPosition = mPressPosition - backup;
			Vector2 flick_vec = mPressPosition - mTouchPosition;	// フリック時の移動量
			// A flick needs more than 20 pixels from the touch start; the larger axis picks the
			// direction, e.g. a move of (30, −10) gives right.
			if(flick_vec.sqrMagnitude > 20 * 20) {
				mIsFlicked = true;
				Vector2 flick_dis = (mPressPosition - mTouchPosition);
				mFlickVec = (Mathf.Abs(flick_dis.x) > Mathf.Abs(flick_dis.y))?  ((flick_dis.x > 0)? EDirec.right: EDirec.left):
																				((flick_dis.y > 0)? EDirec.up: EDirec.down);
			} else {
				mIsFlicked = false;
			}
		} else {
			mPressCount = 0;
			mIsTouched = mIsReleased = mIsFlicked = mIsSecondTouch = mIsDoubleTapped = false;
		}
		mTouchPositionBased = mTouchPosition;
		convert2BasedPosition(ref mTouchPositionBased);
		mPressPositionBased = mPressPosition;
		convert2BasedPosition(ref mPressPositionBased);
		// A delta has no origin, so it is only scaled, not recentered.
		mDeltaPositionBased = mDeltaPosition * mScreenRatio;

		mLastTouchState = now_state;
	}

	void convert2BasedPosition(ref Vector2 pos) {
		// Recenters on the screen middle, scales, then shifts to the base middle, so the screen
		// centre maps to (320, 568).
		pos.x = (pos.x - mScreenWHalf) * mScreenRatio + cScreenWBase / 2;
		pos.y = (pos.y - mScreenHHalf) * mScreenRatio + cScreenHBase / 2;
	}
	public float convert2BasedHeight(float val) {
		return (val - mScreenHHalf) * mScreenRatio + cScreenHBase / 2;
	}
	public float convert2RealHeight(float val) {
		// Inverse of convert2BasedHeight.
		return (val - cScreenHBase / 2) / mScreenRatio + mScreenHHalf;
	}
}
