/*
 * Tweens the local position from From to To. Once the ratio reaches 1 it sets To exactly, so the
 * end position does not depend on the easing.
 */
using UnityEngine;

[AddComponentMenu("UITween/Position")]
public class TweenPosition : UITween
{
	public Vector3 From;
	public Vector3 To;

	protected override void initImpl()
	{
	}

	protected override void updateImpl()
	{
		float ratio = mTime / Duration;
		if( ratio >= 1.0f ) {
			mTransform.localPosition = To;
		} else {
			mTransform.localPosition = TweenVector3( TweenType, ref From, ref To, ratio );
		}
	}
}
