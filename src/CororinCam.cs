/*
 * Camera rig that follows a point on each call. The parent jumps to the given position, while the
 * orthographic size, the child CameraObj's local offset and the parent rotation each ease toward
 * targets held by the setters. Targets persist, so a setter takes effect over the following
 * updatePosition calls.
 */
using UnityEngine;

public class CororinCam : MonoBehaviour
{
	Transform	mTransform;
	Camera		mCameraObj;
	Transform	mCameraForm;
	
	public const float	cDefaultCameraSize	= 8.0f;
	public const float	cFarCameraSize		= 14.0f;
	public const float	cCameraMaxOffset	= 4.0f;
	/// <summary>
	/// A z of -50 keeps the child set back from the rig; setTargetOffset with x and y keeps this z.
	/// </summary>
	public const float	cCameraDefaultRange	= -50;
	public const float	cCameraDefaultRotateY = -45.0f;

	const float	cSizeChangeSpeed	= 5.0f;
	const float	cOffsetChangeSpeed	= 5.0f;
	const float	cRotateChangeSpeed	= 20.0f;

	// UI設定
	float	mTargetSize		= cDefaultCameraSize;
	Vector3	mTargetOffset	= new Vector3( 0, 0, cCameraDefaultRange );
	Vector3	mTargetRotation	= new Vector3( 30.0f, cCameraDefaultRotateY, 0 );
	
	void Awake() {
		mTransform	= transform;
		mCameraForm	= mTransform.Find( "CameraObj" );				// カメラを強制移動させるときは親を間に挟む（親は透明オブジェクトにして、前からカメラにくっつけたいオブジェクト）
		mCameraObj	= mCameraForm.GetComponent< Camera >();
	}

	/// <summary>
	/// Each call closes speed × deltaTime of each gap, e.g. 5 × 0.02 = 10% per step at a 50 Hz
	/// physics rate.
	/// </summary>
	public void updatePosition( Vector3 hamposition ) {
		// サイズを調整
		mCameraObj.orthographicSize = Mathf.Lerp( mCameraObj.orthographicSize, mTargetSize, cSizeChangeSpeed * Time.deltaTime );

		// オフセット調整
		mCameraForm.localPosition = Vector3.Lerp( mCameraForm.localPosition, mTargetOffset, cOffsetChangeSpeed * Time.deltaTime );

		mTransform.position = hamposition;

		mTransform.rotation = Quaternion.Slerp( mTransform.rotation, Quaternion.Euler( mTargetRotation ), cRotateChangeSpeed * Time.deltaTime );
	}

	public void setTargetSize( float size ) {
		mTargetSize = size;
	}

	public void setSizeDirect( float size ) {
		// Sets the current and target size together, so there is no easing.
		mTargetSize = mCameraObj.orthographicSize = size;
	}

	public void setTargetOffset( float offsetx, float offsety = 0 ) {
		mTargetOffset = new Vector3( offsetx, offsety, cCameraDefaultRange );
	}

	public void setTargetOffset( Vector3 offset ) {
		mTargetOffset = offset;
	}
	
	public void setOffsetDirect( float offsetx ) {
		mTargetOffset = mCameraForm.localPosition = new Vector3( offsetx, 0, cCameraDefaultRange );
	}

	public Vector3	getTargetOffset() {
		return	mTargetOffset;
	}
	
	public void addTargetRotationY( float value ) {
		// Keeps the target yaw wrapped by Util.Repeat with 360.
		mTargetRotation.y = Util.Repeat( mTargetRotation.y + value, 360 );
	}
	
	public void setTargetRotationY( float value ) {
		mTargetRotation.y = value;
	}

	public Vector3	getUIPositionByCamera( Vector3 pos ) {
		return	mCameraObj.WorldToScreenPoint( pos );
	}
	
	public Quaternion getRotation() {
		return mTransform.rotation;
	}
}
