/*
 * Drives one rollable character through a state machine. Update reads touch input and runs the
 * handler for the current ECharaState. changeState always runs the old state's end handler, then
 * the new state's entry handler, then resets the state timer. Idle turns toward the stored aim,
 * Aim turns a touch on the player layer into a yaw and rebuilds the forecast path, Charge pulses a
 * power gauge until a tap launches, and Shoot waits for the body to settle. calcForecast fills
 * mShootRay, which findForecastPosRot and the arrow display read, while trigger callbacks handle
 * items, toys, the goal star and the pit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One straight piece of the forecast path. origin to end is the segment that findForecastPosRot
/// walks, and distance is how much of the total it counts for. start and goal are the debug-drawn
/// points. is_slope marks segments made after a slope hit, whose height is not taken from the
/// parabola.
/// </summary>
public struct LineData
{
	public Vector3	origin;
	public Vector3	end;
	public Vector3	start;
	public Vector3	goal;
	public float	distance;
	public bool		is_slope;

	public LineData( Vector3 _origin, Vector3 _end, float _distance, Vector3 _start, Vector3 _goal, bool _slope ) {
		origin		= _origin;
		end			= _end;
		distance	= _distance;
		start		= _start;
		goal		= _goal;
		is_slope	= _slope;
	}
};

public class Cororin : MonoBehaviour
{
	public ECororinID	CororinID;

	Rigidbody	mRigidbody;
	Transform	mTransform;

	ECharaState		mCharaState	= ECharaState.Idle;
	CororinData		mData		= new CororinData();
	float			mStateCount;
	EToyState		mToyState;

	/// <summary>
	/// Recorded each time Idle is entered; the pit sequence puts the character back here.
	/// </summary>
	Vector3	mLastPosition = Vec3const.zero;
	
	// マウスクリック
	Quaternion		mShootRotate	= Quaternion.Euler( 0, 160, 0 );
	/// <summary>
	/// Rebuilt by calcForecast and walked in order by findForecastPosRot, so it must be filled
	/// before arrows are placed.
	/// </summary>
	List<LineData>	mShootRay		= new List<LineData>();

	TouchInput	mInput;
	World		mpWorld;
	AudioManager	mpAudio;
	SequenceData	mpSequenceData;
	UIManager2D		mpUI2D;
	UIManagerCH		mpUIChara;
	CororinCam		mpCamera;

	// 飛距離倍率
	float[]	cPowerRatioTable	= new float[20]{ 0.5f, 0.75f, 1.0f, 1.1f, 1.15f, 1.18f, 1.20f, 1.21f, 1.215f, 1.218f, 1.22f, 1.221f, 1.222f, 1.223f, 1.224f, 1.225f, 1.226f, 1.227f, 1.228f, 1.23f };
	/// <summary>
	/// Launch pitch in degrees, indexed by the data's angle. cAnglePowerTable at the same index
	/// lowers power as the pitch rises; for example, index 2 gives 35 degrees and a factor of 0.86.
	/// </summary>
	float[]	cAngleTable			= new float[4]{ 0, 15, 35, 60 };
	float[]	cAnglePowerTable	= new float[4]{ 1.15f, 1.0f, 0.86f, 0.8f };
	
	public const float	cPushPower		= 20.0f;	// 風力
	public const float	cForePower		= 10.0f;
	public const float	cShootTorque	= 20.0f;	// 回転
	public const float	cMaxShotAngle	= 75.0f;
	public const float	cShootFriction	= 0.96f;
	public const float	cReadyWaitSec	= 0.6f;		// 射出準備中の待機秒数
	public const float	cWaitHellTime	= 2.0f;		// 奈落から戻ってくるまでの時間

	/// <summary>
	/// Bit masks for layers 8 and 9. Aiming raycasts hit only the player layer, while forecast and
	/// landing checks hit only the ground layer.
	/// </summary>
	public const int	cPlayerMask		= 1 << 8;
	public const int	cGroundMask		= 1 << 9;
	public const int	cScoreCandy		= 100;
	public const int	cScoreFruit		= 200;
	public const int	cScoreStar		= 1000;
	public const int	cBonusRatioFruit= 3;
	public const int	cBonusRatioStar	= 10;
	public const float	cHungryRatio	= 0.4f;

	public Vector3 getPos() {
		return mTransform.position;
	}
	public Vector3 getRight() {
		return mTransform.right;
	}
	public TouchInput getInput() {
		return mInput;
	}
	public CororinCam getCamera() {
		return mpCamera;
	}
	/// <summary>
	/// Launch speed is cPushPower times the growth table at power minus one times the angle factor,
	/// so power must be 1 to 20. Example: power 3 and angle index 1 give 20 × 1.0 × 1.0 = 20; power
	/// 20 and index 0 give 20 × 1.23 × 1.15 ≈ 28.3.
	/// </summary>
	public float getPower() {
		return cPushPower * cPowerRatioTable[ mData.power - 1 ] * cAnglePowerTable[ (int)mData.angle ];
	}
	
	void Awake() {
		mRigidbody				= GetComponent< Rigidbody >();
		// Removing the angular velocity cap lets the launch torque spin the body as fast as it
		// asks.
		mRigidbody.maxAngularVelocity = float.PositiveInfinity;
		mTransform				= transform;
		mInput					= GetComponent< TouchInput >();
		mpWorld					= Util.GetComponentSafe< World >( "_World" );
		mpAudio					= mpWorld.getAudio();
		mpSequenceData			= mpWorld.getSequenceData();
		mpUI2D					= mpWorld.getUI2D();
		mpUIChara				= Util.GetComponentSafe< UIManagerCH >( "UIRootCH" );
		mpCamera				= Util.GetComponentSafe< CororinCam >( "CameraBase" );
	}

	void Start() {
		// Copies the loaded stats into a new object, so changes here leave the shared table entry
		// alone. LoadCharaData must have run first, or GetData has no entry.
		mData = new CororinData( CororinManager.GetData( CororinID ) );
		changeState( ECharaState.Idle );
	}

	/// <summary>
	/// States without a case here (Intro, ShootWaiting, Freeze, Hell) do nothing per frame;
	/// coroutines or triggers move them on. The timer is added after the handler, so a change made
	/// inside a handler starts the new state at one frame's delta.
	/// </summary>
	void Update() {
		mInput.updateInput();
		switch( mCharaState ) {
		case ECharaState.Idle:				updateIdle();			break;
		case ECharaState.Aim:				updateAim();			break;
		case ECharaState.Charge:			updateCharge();			break;
		case ECharaState.Shoot:				updateShoot();			break;
		}
		mStateCount += Time.deltaTime;
	}

	void FixedUpdate() {
		// The camera and blob shadow follow the body in the physics step, except in Intro, where
		// seq_intro drives the camera, and in Hell and Freeze.
		if( getCharaState() != ECharaState.Intro
		 && getCharaState() != ECharaState.Hell
		 && getCharaState() != ECharaState.Freeze ) {
			if( mpCamera == null ) return;
			mpCamera.updatePosition( getPos() );
			mpUIChara.updateBlobShadow( getPos() );
		}
	}

	// 状態遷移
	void changeState( ECharaState state ) {
		// The old state's end handler gets the next state so it can vary its cleanup;
		// endStateShoot, for example, keeps the buttons when heading into Hell.
		switch( mCharaState ) {
		case ECharaState.Idle:				endStateIdle( state );		break;
		case ECharaState.Aim:				endStateAim( state );		break;
		case ECharaState.Charge:			endStateCharge( state );	break;
		case ECharaState.Shoot:				endStateShoot( state );		break;
		}
		mCharaState = state;
		switch( mCharaState ) {
		case ECharaState.Idle:				onStateIdle();				break;
		case ECharaState.Aim:				onStateAim();				break;
		case ECharaState.Charge:			onStateCharge();			break;
		case ECharaState.Shoot:				onStateShoot();				break;
		}
		// Each state timer starts at zero, which the Charge gauge, the Shoot settle delay and the
		// arrow animation rely on.
		mStateCount = 0;
	}
	public ECharaState getCharaState() {
		return	mCharaState;
	}
	public void setFreeze( bool b ) {
		// Unfreezing always goes to Idle, which also records the current position as the pit
		// return point.
		changeState( b ? ECharaState.Freeze : ECharaState.Idle );
	}

	// オモチャ状態遷移
	void changeToyState( EToyState state ) {
		mToyState = state;
	}
	public EToyState getToyState() {
		return	mToyState;
	}
	public void releaseToyState() {
		mToyState = EToyState.None;
	}

	// 引数のキャラと状態を入れ替える
	public void copyState( Cororin another ) {
		// Assigns fields directly without changeState, so no entry or end handlers run;
		// CororinManager uses this when a new object takes over.
		mTransform.position			= another.mTransform.position;
		mTransform.rotation			= another.mTransform.rotation;
		mCharaState					= another.mCharaState;
		mLastPosition				= another.mLastPosition;
		mShootRotate				= another.mShootRotate;
	}

	public void destroy() {
		Destroy( this.gameObject );
	}

	// 導入
	public void startIntro() {
		changeState( ECharaState.Intro );
		StartCoroutine( seq_intro() );
	}
	IEnumerator seq_intro() {
		GameObject	star = GameObject.Find( "Star" );
		// No object named Star means the character goes idle at once.
		if( star == null ) {		// ゴールで呼び出したとき
			changeState( ECharaState.Idle );
			yield break;
		}
		Vector3	star_pos = star.transform.position;

		float	begin = Time.time;
		// Runs for 4.5 seconds. The ease ratio is measured between 0.5 s and 4.5 s after the start
		// and moves the camera, axis by axis, from the star's position to the character's.
		while( begin + ( 0.5f + 4.0f )  > Time.time ) {
			float	ratio = Util.GetRatio( Time.time, begin + 0.5f, begin + ( 0.5f + 4.0f ) );
			mpCamera.updatePosition( new Vector3( Ease.InOutCube( star_pos.x, getPos().x, ratio ), Ease.InOutCube( star_pos.y, getPos().y, ratio ), Ease.InOutCube( star_pos.z, getPos().z, ratio ) ) );
			yield return null;
		}
		
		changeState( ECharaState.Idle );
	}
	
	// アイドル状態
	void onStateIdle() {
		// Every return to Idle, including after a launch settles, updates the spot the pit sends
		// the character back to.
		mLastPosition = getPos();
	}
	void updateIdle() {
		{
			// At 60 fps the factor is 0.5, so each frame closes half of the remaining turn.
			mTransform.rotation		= Quaternion.Slerp( mTransform.rotation, mShootRotate, 30.0f * Time.deltaTime );
		}

		if( mInput.isPressed() ) {
			// Only presses whose based y exceeds 300 start aiming.
			if( mInput.getTouchPositionBased().y > 300.0f ) {
				mpAudio.playSE( ESeID.Click );
				changeState( ECharaState.Aim );
			}
		}
	}
	void endStateIdle( ECharaState next_state ) {}


	// 狙い中
	void onStateAim() {
		mpUIChara.showCororinPlane( getPos() );
		mpUI2D.switchButtons( true );
	}
	void updateAim() {
		if( mInput.isPressing() ) {
			Ray		ray = Camera.main.ScreenPointToRay( mInput.getPressPosition() );
			RaycastHit	hit;
			// The ray hits only the player layer, so aiming needs a collider on that layer under
			// the touch.
			if( Physics.Raycast( ray, out hit, 1000.0f, cPlayerMask ) ) {
				// The yaw points from the touch point toward the character, so the shot goes away
				// from the finger. Example: a hit straight at -z gives diff along +z, atan2 of π/2
				// and angle 0; a hit at -x gives diff along +x and angle 90.
				Vector3 diff = getPos() - hit.point;
				diff.y = 0.0f;
				float	angle = -( Mathf.Atan2( diff.z, diff.x ) - Mathf.PI / 2.0f ) * Mathf.Rad2Deg;
				mShootRotate	= Quaternion.Euler( 0, angle, 0 );

				// 射出予測
				calcForecast();
				
				// 回転
				mTransform.rotation		= Quaternion.Slerp( mTransform.rotation, mShootRotate, 30.0f * Time.deltaTime );

				{
					// The aim yaw is turned by -45 and its right vector is compared with world
					// right. Yaw 45 gives a dot of 1, so the camera goes fully to cFarCameraSize
					// and offset cCameraMaxOffset; yaw -45 gives 0, the default size and no
					// offset. The sign picks the side of the offset.
					Quaternion	axis_rot = mShootRotate * Quaternion.Euler( 0, -45.0f, 0 );
					float		power = Vector3.Dot( axis_rot * Vector3.right, Vector3.right );
					mpCamera.setTargetSize( Ease.Linear( CororinCam.cDefaultCameraSize, CororinCam.cFarCameraSize, Mathf.Abs( power ) ) );
					mpCamera.setTargetOffset( Ease.Linear( 0, CororinCam.cCameraMaxOffset, Mathf.Abs( power ) ) * Mathf.Sign( power ), 0 );
				}
			}
			// ボタンを押したときの効果音を鳴らす
			if( mInput.isTouched() ) {
				mpAudio.playSE( ESeID.Click );
			}
			// Keeps the body kinematic and still while aiming.
			fixRigidBody();
		}
		// リリースしたときにパワーチャージに移行する
		else if( mInput.isReleased() ) {
			// Releasing commits the aim; the launch itself waits for a tap in Charge.
			changeState( ECharaState.Charge );
			mpAudio.playSE( ESeID.aiming );
		}

		showWedgeArrows();
	}
	
	// 予測矢印
	void showWedgeArrows() {
		// Places one arrow per index, cBonusRatioStar (10) of them. With dist 0.1 the arrows sit
		// one unit apart along the cForePower-long forecast.
		int		max = cBonusRatioStar;
		float	dist = 1.0f / max;
		Vector3	pos;
		Quaternion	rot;
		Vector3	last_pos = mTransform.position;
		int	last_index = 0;
		// ft moves the whole row by up to one spacing, following GetRepeatRatio of the state time,
		// so the arrows crawl along the path. last_pos and last_index carry from arrow to arrow so
		// each arrow can face away from the one before it.
		float	ft = dist * Util.GetRepeatRatio( mStateCount, 0.5f );
		for( int i = 0; i < max; i++ ) {
			findForecastPosRot( cForePower * ( ft + dist * i ), last_pos, ref last_index, out pos, out rot );
			mpUIChara.setArrow( i, pos, rot, false );
			last_pos = pos;
		}
	}

	void endStateAim( ECharaState next_state ) {
		mpUIChara.hideCororinPlane();
	}
	

	// パワーチャージ状態
	void onStateCharge() {
		// Places the gauge over the character's screen position once, on entry.
		mpUIChara.setGuagePosition( mInput.screen2UIPos( RectTransformUtility.WorldToScreenPoint( Camera.main, getPos() ) ) );
	}
	void updateCharge() {
		// t repeats 0 to 1 every two seconds of state time, e.g. 2.5 s in gives t = 0.25. The
		// InQuad term is fed by t's first half, and the OutQuad term, which is subtracted, by its
		// second half.
		float	t = ( ( mStateCount % 2.0f ) / 2.0f );
		float	power = ( Ease.InQuad( 0, 1.0f, Util.GetRatio( t, 0.0f, 0.5f ) ) - Ease.OutQuad( 0, 1.0f, Util.GetRatio( t, 0.5f, 1.0f ) ) );
		mpUIChara.setPowerGuage( power );

		// タッチしたときに射出する
		if( mInput.isTouched() && mInput.getPressPositionBased().y > 300.0f ) {
			// The launch uses the gauge value of the tapped frame and the angle from the
			// character's table entry.
			mpUI2D.hideButtonCancel();
			// 少し待機してから射出する
			readyAndShoot( power, cAngleTable[ (int)mData.angle ] );
		}
		else if( mpUI2D.isCancelTouched() || Input.GetKeyDown( KeyCode.Escape ) ) {
			// Cancelling returns to Idle and removes the gauge, arrows and buttons that Aim and
			// Charge set up.
			changeState( ECharaState.Idle );
			mpAudio.playSE( ESeID.Click );
			mpUI2D.switchButtons( false );
			mpUI2D.hideButtonCancel();
			mpUIChara.setGuageVisible( false );
			mpUIChara.clearArrows();
			return;
		}
		
		showWedgeArrows();
	}

	void endStateCharge( ECharaState next_state ) {
	}

	void readyAndShoot( float power_ratio, float angle ) {
		StartCoroutine( seq_readyAndShoot( power_ratio, angle ) );
	}
	IEnumerator seq_readyAndShoot( float power_ratio, float angle ) {
		// ShootWaiting has no update handler, so taps during the wait are ignored. Stamina is
		// spent right away.
		changeState( ECharaState.ShootWaiting );

		useFruit();

		yield return new WaitForSeconds( cReadyWaitSec );
		// After cReadyWaitSec the aim UI is cleared and the camera offset returns to zero before
		// launch.
		mpUIChara.setGuageVisible( false );
		mpUIChara.clearArrows();
		mpCamera.setTargetOffset( 0, 0 );

		// 射出
		Vector3	shoot_power = new Vector3( 0, 0, power_ratio * getPower() );
		// Forward speed is pitched up by the launch angle, then shoot turns it by the aim yaw.
		// Example: gauge 0.5, getPower 20 and 35 degrees give speed 10, about 5.7 upward and 8.2
		// forward.
		shoot_power = Quaternion.Euler( -angle, 0, 0 ) * shoot_power;
		shoot( shoot_power, cShootTorque );

		mpAudio.playSE( ESeID.Shoot0 );
		
		changeState( ECharaState.Shoot );
	}

	public void shoot( Vector3 shoot_power, Quaternion rotate, float torque ) {
		// Leaves kinematic first, since forces on a kinematic body have no effect. Force and
		// torque are velocity changes that ignore mass, and the torque axis is the rotated right
		// vector, so the spin follows the direction of travel.
		unfixRigidBody();
		mRigidbody.AddForce( rotate * shoot_power, ForceMode.VelocityChange );
		mRigidbody.AddTorque( rotate * Vector3.right * torque, ForceMode.VelocityChange );
	}
	public void shoot( Vector3 shoot_power, float torque ) {
		shoot( shoot_power, mShootRotate, torque );
	}
	
	// 射出中
	void onStateShoot() {
	}
	void updateShoot() {
		// While a rail or lever holds the character, settling is not checked.
		if( getToyState() != EToyState.None ) return;
		float	vel = Util.getFixedY( mRigidbody.velocity, 0 ).magnitude;
		// After 0.2 s and below speed 3, a downward ray within 1 unit must find ground whose
		// normal lies within about 3.6 degrees of up (dot ≥ 0.998). Only then is the extra
		// friction applied, and below 0.3 the character stands up.
		if( mStateCount > 0.2f && vel < 3.0f ) {
			Ray		ray = new Ray( getPos(), Vec3const.down );
			RaycastHit	hit;
			if( Physics.Raycast( ray, out hit, 1.0f, cGroundMask ) && Vector3.Dot( Vec3const.up, hit.normal ) >= 0.998f ) {
				mRigidbody.velocity *= Util.ConvertRatio( 1.0f, cShootFriction, vel, 3.0f, 0.3f );
				if( vel < 0.3f ) {
					standup();
				}
			}
		}
	}
	void endStateShoot( ECharaState next_state ) {
		// Falling into the pit keeps the buttons; fall2Hell hides them after the reset.
		if( next_state != ECharaState.Hell )
			mpUI2D.switchButtons( false );
	}

	public void standup() {
		// Aims the next shot along the current velocity when moving, then freezes the body and
		// returns to Idle. Called on settling, on reaching the star and after a pit reset.
		if( mRigidbody.velocity.sqrMagnitude > 0 ) {
			Vector3	vec = mRigidbody.velocity.normalized;
			vec.y = 0;
			mShootRotate = Quaternion.LookRotation( vec, Vector3.up );
		}

		fixRigidBody();
		changeState( ECharaState.Idle );
	}

	// 片手間にシミュレートするときのための RigidBody のオン/オフ関数
	public void fixRigidBody() {
		mRigidbody.isKinematic = true;
		mRigidbody.velocity = Vector3.zero;
		mRigidbody.angularVelocity = Vector3.zero;
	}
	void unfixRigidBody() {
		mRigidbody.isKinematic = false;
	}

	public void clearArrows() {
		mpUIChara.clearArrows();
	}
	
	public void setPos( Vector3 pos ) {
		mTransform.position = pos;
	}
	public void slerpRot( Quaternion rot, float t ) {
		mTransform.rotation = Quaternion.Slerp( mTransform.rotation, rot, t );
	}
	public void rotate( Vector3 axis, float amount ) {
		// Converts the world axis into local space because Transform.Rotate works in local space
		// by default, so the turn happens about the given world axis.
		mTransform.Rotate( mTransform.InverseTransformDirection( axis ), amount );
	}

	public void setShootRotate( Quaternion rot ) {
		mShootRotate = rot;
	}

	/// <summary>
	/// Builds mShootRay by taking cForePower (10) one-unit steps along the aim, each step's height
	/// coming from the launch parabola until a slope is hit. A ground Linecast per step finds hits:
	/// surfaces with normal·up above 0.5 count as slopes, and any other surface reflects the
	/// direction. After four hit segments the walk stops, and a final segment covers whatever
	/// distance is left.
	/// </summary>
	public void calcForecast() {
		mShootRay.Clear();
		float	power	= cForePower;
		float	ratio	= power / cForePower;
		float	speed	= getPower();
		// Launch pitch converted from degrees to radians.
		float	lean	= Mathf.Deg2Rad * cAngleTable[ (int)mData.angle ];
		Vector3	direct	= mShootRotate * Vector3.forward;
		float	remain	= power;
		float	drop_remain	= 0.0f;
		Vector3	origin		= getPos();
		Vector3	pos0		= origin;
		Vector3	start		= pos0;
		bool	slope	= false;
		// The fixed seed makes the debug line colours repeat each frame; it also reseeds Unity's
		// shared Random sequence.
		Random.InitState( 1 );
		for( int i = 1; i <= cForePower; i++ ) {
			// とりあえずまっつぐ行ってみる
			Vector3	pos1 = pos0 + direct * ratio;
			// Height comes from the parabola at the distance travelled minus the drop_remain
			// correction. After a slope hit, y is left as the flat step gives it.
			if( !slope ) pos1.y = Util.calcParabolicY( getPos().y, lean, ratio * i - drop_remain, speed );

			// 地形貫通チェック
			RaycastHit	hit;
			if( Physics.Linecast( pos0, pos1, out hit, cGroundMask ) ) {
				// 壁を貫通している、その位置で壁に沿うように後退する
				Vector3	pos2	= hit.point;
				LineData	segment;
				// On a slope the end point backs off 0.5 along the direction, and the direction is
				// projected onto the surface, since -(d×n)×n equals d − n(d·n).
				if( Vector3.Dot( Vector3.up, hit.normal ) > 0.5f ) {		// 坂板に当たったと判定する場合は進行を終わらせる
					const float	cUnderBack = 0.5f;
					pos2 += direct * -cUnderBack;
					segment = new LineData( origin, pos2, ( pos2 - origin ).magnitude - cUnderBack, start, hit.point, slope );
					mShootRay.Add( segment );
					
					direct	= -Vector3.Cross( Vector3.Cross( direct, hit.normal ), hit.normal );	// https://forum.unity3d.com/threads/reflection-vector-with-constraint.307600/
					origin	= pos1 = pos2;	// 今回作る Linecast の終点
					slope	= true;		// これ以降に作る Linecast は y を固定にする
				}
				else {
					// Against a wall the segment keeps the origin's height unless already on a
					// slope, the direction is mirrored about the normal, and the next step starts
					// from the hit point.
					if( !slope ) pos2.y = origin.y;
					segment = new LineData( origin, pos2, ( pos2 - origin ).magnitude, start, hit.point, slope );
					mShootRay.Add( segment );

					direct = Vector3.Reflect( direct, hit.normal );
					origin = pos2;
					pos1 = hit.point;
				}

				// The unfinished part of the step, ratio minus hit.distance, is added to
				// drop_remain and taken off the remaining budget together with the segment length.
				// Example: a hit 0.4 into a unit step adds 0.6.
				drop_remain	+= ratio - hit.distance;	// 物理シミュレート上、Linecast を延長する距離にあたる「物体の移動距離」。
				remain		-= segment.distance + ( ratio - hit.distance );
				start		= segment.goal;

				// Four recorded hits end the walk early, leaving the rest to the final segment.
				if( mShootRay.Count >= 4 ) {
					break;
				}
			}
			Debug.DrawLine( pos0, pos1, Color.HSVToRGB( Random.Range( 0, 1.0f ), 1.0f, 0.5f ) );

			pos0 = pos1;
		}
		
		{	// 残り
			// The final segment spends what is left of the budget in the current direction. Only
			// the drawn goal gets the parabola height; the stored end is flat.
			Vector3	end	= origin + direct * remain;
			end.y = Util.calcParabolicY( getPos().y, lean, cForePower - drop_remain, speed );	// 放物線情報で Y 座標上書き
			mShootRay.Add( new LineData( origin, origin + direct * remain, remain, start, end, slope ) );
		}

		foreach( var element in mShootRay ) {
			Debug.DrawLine( element.origin, element.end, Color.cyan );
			Debug.DrawLine( element.start, element.goal, Color.magenta );
		}
	}

	/// <summary>
	/// Maps a distance along the forecast to a point and facing. It subtracts segment lengths until
	/// one is longer than what remains, then interpolates inside that segment; for example,
	/// segments of 3 and 7 with distance 5 land 2/7 into the second. Flat segments take height from
	/// the parabola and face away from last_pos, while slope segments face along the segment. Past
	/// the total, or with an empty list, it returns the character position and identity.
	/// </summary>
	public void findForecastPosRot( float distance, Vector3 last_pos, ref int last_index, out Vector3 pos, out Quaternion rot ) {
		float	speed	= getPower();
		float	lean	= Mathf.Deg2Rad * cAngleTable[ (int)mData.angle ];
		float	remain	= distance;
		for( int i = 0, max = mShootRay.Count; i < max; i++ ) {
			if( mShootRay[i].distance > remain ) {
				// On entering a new segment, the facing starts from that segment's start instead
				// of the previous arrow.
				if( last_index != i )
					last_pos = mShootRay[ i ].start;
				pos = Vector3.Lerp( mShootRay[ i ].origin, mShootRay[ i ].end, remain / mShootRay[ i ].distance );
				if( !mShootRay[ i ].is_slope ) {
					pos.y = Util.calcParabolicY( getPos().y, lean, distance, speed );
					rot = Quaternion.LookRotation( pos - last_pos, Vector3.up );
				}
				else {
					rot = Quaternion.LookRotation( mShootRay[ i ].end - mShootRay[ i ].origin, Vector3.up );
				}
				last_index	= i;
				return;
			}
			remain -= mShootRay[ i ].distance;
		}

		pos	= getPos();
		rot	= Quaternion.identity;
	}

	// itemを獲得する
	public void gainFruit( EFruitType fruit ) {
		int	stamina = mpSequenceData.getStamina();
		// Below 5 stamina the fruit is stored and scored at 200, or 1000 for a star, times 0.4
		// when stamina was 0 (200 × 0.4 = 80). At 5 or more only a flat 600 or 10000 is added.
		if( stamina < SequenceData.cMaxStamina ) {
			mpUI2D.addNewFruit( stamina, fruit, mInput.getCentered( RectTransformUtility.WorldToScreenPoint( Camera.main, getPos() ) ) );
			mpSequenceData.addStamina( fruit );
			mpSequenceData.addScore( (int)( ( fruit == EFruitType.Star ? cScoreStar : cScoreFruit ) * ( stamina == 0 ? cHungryRatio : 1.0f ) ) );
		}
		else {
			mpSequenceData.addScore( fruit == EFruitType.Star ? cScoreStar * cBonusRatioStar : cScoreFruit * cBonusRatioFruit );
		}
	}

	// タグから EFruitType を取得
	public EFruitType tag2Fruit( string tag ) {
		switch( tag ) {
		case "ItemApple":		return	EFruitType.Apple;
		case "ItemBanana":		return	EFruitType.Banana;
		case "ItemPear":		return	EFruitType.Pear;
		case "ItemStrawberry":	return	EFruitType.Strawberry;
		// Unknown tags fall back to Apple.
		default:				return	EFruitType.Apple;
		}
	}

	// candyを獲得
	public void gainCandy() {
		mpSequenceData.addScore( cScoreCandy );
	}

	public void useFruit() {
		// With no stamina the launch goes ahead without spending; the UI removes the slot at the
		// new count.
		if( mpSequenceData.getStamina() <= 0 ) return;
		mpSequenceData.useStamina();
		mpUI2D.removeFruit( mpSequenceData.getStamina() );
	}
	
	void OnCollisionEnter( Collision col ) {
		if( getCharaState() == ECharaState.Shoot ) {
			mpAudio.playSE( ESeID.jump00 );
		}
	}

	void OnTriggerEnter( Collider other ) {
		// Only a launched character reacts to triggers. The toy branch does not return on success,
		// so the item checks still run for the same collider. The pit check is reached only when
		// the tag contains no Item.
		if( getCharaState() != ECharaState.Shoot ) return;

		// オモチャに引っかかったら、オモチャのトリガーが勝つように変更
		if( other.tag.Contains( "Toy" ) ) {
			// 手出ししていい状態か確認する
			if( getToyState() != EToyState.None ) return;
			if( other.tag.Contains( "ToyRail" ) ) {	// レールにあたったとき
				bool				is_arm			= ( other.tag == "ToyRailArm" );
				// An arm collider sits two levels below its ToyRail; any other rail collider sits
				// one level below.
				ToyRail				rail_obj		= is_arm ? other.transform.parent.parent.GetComponent< ToyRail >() : other.transform.parent.GetComponent< ToyRail >();
				// The body freezes and the toy state is set only if the toy accepts the bind.
				if( rail_obj.startBind( this, is_arm ) ) {
					fixRigidBody();
					changeToyState( EToyState.Rail );
				}
			}
			else if( other.tag == "ToyLever" ) {	// レバーにあたったとき
				ToyLever			lever_obj		= other.transform.GetComponent< ToyLever >();	// 掴んだ時点で、掴んだオブジェクトにレバーとしての命を吹き込む
				if( lever_obj.startBind( this ) ) {
					fixRigidBody();
					changeToyState( EToyState.Wait );
				}
			}
		}
		if( other.tag.Contains( "Item" ) ) {
			if( other.tag == "ItemCandy" ) {
				gainCandy();
				Destroy( other.gameObject );
				mpAudio.playSE( ESeID.pick );
			}
			else if( other.tag == "ItemApple" || other.tag == "ItemBanana" || other.tag == "ItemPear" || other.tag == "ItemStrawberry" ) {
				gainFruit( tag2Fruit( other.tag ) );
				Destroy( other.gameObject );
				mpAudio.playSE( ESeID.pick );
			}
			else if( other.tag == "ItemStar" ) {
				// The star scores, stops the body and sets Freeze before the stage ends, so the
				// camera stops following.
				gainFruit( EFruitType.Star );
				standup();
				changeState( ECharaState.Freeze );
				mpAudio.playSE( ESeID.star );
				mpAudio.playClearJingle();

				GoalStar	star = other.gameObject.GetComponent< GoalStar >();
				star.raiseUp();
				mpUI2D.playStageClear();

				mpWorld.finishStage( star.getNextStage() );
			}
		}

		// 穴にあたった時の処理
		else if( other.tag == "Hell" ) {
			// The reset waits cWaitHellTime; camera following is off meanwhile.
			changeState( ECharaState.Hell );
			StartCoroutine( fall2Hell() );
		}
	}
	IEnumerator fall2Hell() {
		yield return new WaitForSeconds( cWaitHellTime );
		setPos( mLastPosition );
		// Clearing velocity first makes standup keep the previous aim when it returns the
		// character to Idle at the last Idle position.
		mRigidbody.velocity = Vec3const.zero;
		standup();
		mpUI2D.switchButtons( false );
	}

};
