/*
 * Launches a candy (Cororin) along a rail and fires it off the end. Only a start rail (mIsBegin)
 * that has a pair accepts startBind. seq_Move2Arm carries the candy to the rail: a 0.4-second jump
 * arc to the start point, or a 0.1-second slide onto the rail line when it is already on the arm.
 * seq_Move2End then drives it toward the end point at 12 units per second while it spins. At the
 * end the candy is shot out and, one frame later, released. Both rail points are computed from the
 * RailArm child's rotation and RailLong's z scale.
 */
using UnityEngine;
using System.Collections;


public class ToyRail : MonoBehaviour
{

	/// <summary>
	///  ペアになるレール(発射台)。
	/// </summary>
	public GameObject	mRailPairObj;	// Target Rail Object

	// Member
	Cororin				mTarget;		// レール上を移動しているキャンディ
	ToyRail				mRailPair;
	Transform			mTransform;
	Transform			mRailArm;

	const float cRailLengthBase = 0.87f;
	const float cRailLengthOffset = 0.3f;

	/// <summary>
	// public serialize
	///	共通
	/// </summary>
	public bool		mIsBegin = true;	// このレール始点


	// Public

	public bool isBegin()
	{
		return mIsBegin;
	}

	public Vector3 getPos()
	{
		return mTransform.position;
	}
		
	void Awake()
	{
		mTransform = transform;
		// Requires a "RailArm" child; getStartPos and getEndPos rotate their offsets by its
		// rotation.
		mRailArm = mTransform.Find("RailArm");
		Transform rail_long = mRailArm.Find("RailLong");
		if( rail_long ) {
			mRailArmRatio = rail_long.localScale.z;
		}
		if( mRailPairObj ) {
			mRailPair = mRailPairObj.GetComponent<ToyRail>();
		}
	}

	public bool startBind( Cororin /*inout*/ cororin, bool is_arm )
	{
		if( !mRailPair || !isBegin() ) {	// ペアがない、または始点でない場合は不可
			return false;
		}

		mTarget = cororin;
		// A candy that is not yet on the arm jumps there; one already on it only slides onto the
		// rail line.
		StartCoroutine( seq_Move2Arm( !is_arm ) );
		return true;
	}


	//####################################################################################################
	// Coroutines
	const float cDuration = 0.4f;	// 0.4 sec.

	// レール始点までキャンディ移動
	IEnumerator seq_Move2Arm( bool with_jump )
	{
		float duration = with_jump ? cDuration : 0.1f;

		// Move
		float basetime = Time.time;
		Vector3 origin = mTarget.getPos();
		// With a jump the candy lands on the start point; otherwise it goes to a point on the
		// start-to-end line computed from its current position.
		Vector3 finish = with_jump ? getStartPos() : Util.calcNearestPointOnLine( getStartPos(), getEndPos(), origin );
		// One random axis per move, reused every step for the tumbling spin.
		Vector3 rand = UnityEngine.Random.rotation.eulerAngles;

		while( Time.time <= basetime + duration ) {		// float の == はご法度
			float alpha = Util.GetRatio( Time.time, basetime, basetime + duration );
			Vector3 next = Vector3.Lerp( origin, finish, alpha );

			// 2.0f は、キャンディから始点まで距離を飛ばす高さの調整(Hack)
			if( with_jump ) {
				next.y += Util.calcParabolicY( 2.0f, alpha );
			}

			mTarget.setPos( next );
			mTarget.rotate( rand, 200.0f*Time.deltaTime );
			// Each step waits for the physics step, so the motion follows the fixed-update rate.
			yield return new WaitForFixedUpdate();
		}
		// The loop ends on time rather than on position, so this places the candy exactly on
		// finish.
		mTarget.setPos( finish );

		// レール終点
		StartCoroutine( seq_Move2End( finish ) );
	}

	// 終点終端で射出
	IEnumerator seq_Move2End( Vector3 beginpos )
	{
		const float cVel = 12.0f;	// 12 m/s ~ 40 ft
		Vector3 start = beginpos;
		Vector3 end = getEndPos();
		// The velocity is fixed along the start-to-end direction, at 12 units per second.
		Vector3 vec = (end-start).normalized * cVel;

		Vector3 right = mTransform.right;
		// Starting at the largest float means the first check can never count as moving away from
		// the end.
		float last = float.MaxValue;
		{
			// Safety cap: the drive stops after 5 seconds even if no stop condition is met.
			float endtime = Time.time + 5.0f;
			while( Time.time < endtime ) {
				mTarget.setPos( mTarget.getPos() + vec * Time.deltaTime );
	
				// check stop
				float distance = (end - mTarget.getPos()).sqrMagnitude;
				// The values are squared distances, so 0.1 means within about 0.32 units. A
				// distance that grows means the candy has passed the end; either way it is snapped
				// onto the end point.
				if( distance < 0.1f || distance > last ) {
					mTarget.setPos( end );
					break;
				}
				last = distance;
				// 1200 deg/s
				mTarget.rotate( right, 1200.0f*Time.deltaTime );
				yield return new WaitForFixedUpdate();
			}
		}

		// レールを射出
		mTarget.setShootRotate( mTransform.rotation );

		// MEMO 「水平より-55度上方向への射出」は Hackでここに直接入れた。
		mTarget.shoot( Quaternion.Euler( -55.0f, 0.0f, 0.0f ) * (Vec3const.forward*8.0f), 10.0f );

		yield return null;

		// なんかバグるので処理をずらす
		mTarget.releaseToyState();
	}

	/// <summary>
	/// Stays 1 when there is no RailLong child.
	/// </summary>
	float mRailArmRatio = 1.0f;
	Vector3 cRailOffset = new Vector3( 0.0f, 0.75f, 0.827f );
	public Vector3 getStartPos()
	{
		Vector3 offset = cRailOffset;
		// The offset is rotated by the arm's world rotation before it is added to the rail's
		// position.
		return mTransform.position + mRailArm.rotation * offset;
	}
	
	public Vector3 getEndPos()
	{
		// The end point lies further along the arm's forward axis. With a ratio of 1, z = 0.827 +
		// 0.87 − 0.3 = 1.397, which puts it 0.57 units beyond the start point.
		Vector3 offset = cRailOffset + Vec3const.forward * (cRailLengthBase*mRailArmRatio-cRailLengthOffset);
		return mTransform.position + mRailArm.rotation * offset;
	}
	

	// 図示
	void OnDrawGizmosSelected()
	{
		if( mIsBegin && mRailPair ) {	// 始点のときだけ図示
			Gizmos.color = new Color( 1.0f, 0.0f, 0.0f, 0.5f );	// Red
			Gizmos.DrawSphere( getStartPos(), 0.2f );
			Gizmos.color = new Color( 0.0f, 1.0f, 1.0f, 0.5f );	// Cyan
			Gizmos.DrawSphere( getEndPos(), 0.2f );
		}
	}
}
