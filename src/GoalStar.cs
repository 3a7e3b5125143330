/*
 * Spins the goal star about the up axis by mRotateSpeed degrees every frame. raiseUp sets the spin
 * to 20 and eases the star 3 units upward for 3 seconds. Meanwhile Update lowers the spin by 10
 * per second back to the default of 2, so the boost fades out in 1.8 seconds.
 */
using UnityEngine;
using System.Collections;

public class GoalStar : MonoBehaviour
{
	[SerializeField]
	int mNextStage;
	Transform mTransform;

	float mRotateSpeed = mDefaultRotateSpeed;
	const float mDefaultRotateSpeed = 2.0f;

	public int getNextStage() { return mNextStage; }

	void Start()
	{
		mTransform = transform;
	}

	void Update()
	{
		// お星様はクルクル回る
		mTransform.Rotate( Vec3const.up, mRotateSpeed );
		if( mDefaultRotateSpeed < mRotateSpeed ) {
			mRotateSpeed -= 10.0f*Time.deltaTime;
			if( mRotateSpeed < mDefaultRotateSpeed ) {
				mRotateSpeed = mDefaultRotateSpeed;
			}
		}
	}

	public void raiseUp()
	{
		StartCoroutine( seq_RaiseUp() );
	}

	IEnumerator seq_RaiseUp()
	{
		float target_time = Time.time + 3.0f;
		Vector3 target = mTransform.position + Vec3const.up * 3.0f;
		mRotateSpeed = 20.0f;
		while( Time.time < target_time ) {
			// Each frame covers the fraction 10 × deltaTime of the remaining distance; at 60 fps
			// that is about a sixth. The star approaches the target ever more slowly instead of
			// stopping at a set time.
			mTransform.position = Vector3.Lerp( mTransform.position, target, 10.0f*Time.deltaTime );
			yield return null;
		}
	}
}
