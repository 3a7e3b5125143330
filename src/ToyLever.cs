/*
 * Plays a lever toy for a candy (Cororin). startBind takes the candy and starts seq_ActiveLever,
 * which first plays the "Lever" child's tween and waits for its Duration. It then plays the
 * optional target's UIController, waits for that controller's total time, and finally calls
 * releaseToyState on the candy. mIsAvailable is only ever set to false, so after the first
 * successful bind every later call returns false.
 */
using UnityEngine;
using System.Collections;

public class ToyLever : MonoBehaviour
{

	/// <summary>
	///  演出を発火するオブジェクト。
	///  未指定でも演出再生は成功する(IsAvailiable が trueになる)
	/// </summary>
	public GameObject mTarget;	// 指定さた場合、演出再生して trueを返す


	// Member

	UIController	mTargetController;
	UITween			mLeverMotion;
	Cororin			mCororin;

	const float cLeverMotionFrame = 0.4f;	// 0.4 sec.
	bool mIsAvailable = true;


	// Public

	void Awake()
	{
		if( mTarget ) {
			mTargetController = mTarget.GetComponent<UIController>();
		}
		// Requires a child named "Lever" that has a UITween; the lever motion uses it.
		mLeverMotion = transform.Find( "Lever" ).GetComponent<UITween>();
	}

	public bool startBind( Cororin cororin )
	{
		if( !mIsAvailable ) {
			return false;
		}

		mCororin = cororin;
		mIsAvailable = false;
		StartCoroutine( seq_ActiveLever() );
		return true;
	}


	//####################################################################################################
	// Coroutines (.NET 的 yield return の列挙子)

	IEnumerator seq_ActiveLever()
	 {
		// Measured before anything plays. With no target controller it is 0, so the candy is
		// released as soon as the lever motion ends.
		float motionTime = mTargetController ? mTargetController.calcTotalTime() : 0.0f;

		// キャンディをレバーで開けるレバーの演出
		mLeverMotion.play( false );
		yield return new WaitForSeconds( mLeverMotion.Duration );

		// 中から何故か出る"おもちゃ"
		if( mTargetController ) {
			mTargetController.play( false );
		}
		yield return new WaitForSeconds( motionTime );

		// と思ったらキャンディからコロリン出る
		mCororin.releaseToyState();
		yield break;
	}
}
