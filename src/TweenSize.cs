/*
 * Tweens a RectTransform's sizeDelta from From to To on both axes with the same ratio, mTime /
 * Duration.
 */
using UnityEngine;

[AddComponentMenu("UITween/Size")]
public class TweenSize : UITween
{
	public Vector2 From;
	public Vector2 To;

	RectTransform mRectTransform;
	
	// Unity 関数

	protected override void initImpl()
	{
		mRectTransform = GetComponent<RectTransform>();
	}
	
	protected override void updateImpl()
	{
		float ratio = mTime / Duration;
		mRectTransform.sizeDelta = new Vector2(
			TweenFloat( TweenType, From.x, To.x, ratio ),
			TweenFloat( TweenType, From.y, To.y, ratio )
		);
	}
}
