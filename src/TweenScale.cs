/*
 * Tweens the local scale from From to To. When the ratio reaches 1, the eased value is overwritten
 * with To exactly.
 */
using UnityEngine;

[AddComponentMenu("UITween/Scale")]
public class TweenScale : UITween
{
	public Vector3 From;
	public Vector3 To;

	protected override void initImpl()
	{
	}

	protected override void updateImpl()
	{
		float ratio = mTime / Duration;
		mTransform.localScale = TweenVector3( TweenType, ref From, ref To, ratio );
		if( ratio >= 1.0f ) {
			mTransform.localScale = To;
		}
	}
}
