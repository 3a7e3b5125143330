/*
 * Interpolates the Euler angles one component at a time and then converts them. A tween from 0 to
 * 360 on an axis therefore turns a full circle rather than taking the shortest path.
 */
using UnityEngine;

[AddComponentMenu("UITween/Rotation")]
public class TweenRotation : UITween
{
	public Vector3 From;
	public Vector3 To;

	protected override void initImpl()
	{
	}

	protected override void updateImpl()
	{
		float ratio = mTime / Duration;
		mTransform.localRotation = Quaternion.Euler( TweenVector3( TweenType, ref From, ref To, ratio ) );
	}
}
