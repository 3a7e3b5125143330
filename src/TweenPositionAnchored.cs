/*
 * Tweens a RectTransform's anchoredPosition from From to To, separately for each axis. An axis
 * whose flag is off keeps its current value. Once the ratio reaches 1, each enabled axis is set to
 * To exactly. Reset, which runs when the component is added or reset in the editor, copies the
 * current position into From and To, so a new tween starts as a no-op.
 */
using UnityEngine;

[AddComponentMenu("UITween/PositionAnchored")]
public class TweenPositionAnchored : UITween
{
	public Vector2 From;
	public Vector2 To;

	public bool XAxis = true;
	public bool YAxis = true;

	RectTransform mRectT;

	void Reset()
	{
		mRectT = gameObject.GetComponent<RectTransform>();
		From = To = mRectT.anchoredPosition;
	}

	protected override void initImpl()
	{
		mRectT = gameObject.GetComponent<RectTransform>();
	}

	protected override void updateImpl()
	{
		float ratio = mTime / Duration;
		if( ratio >= 1.0f ) {
			mRectT.anchoredPosition = new Vector2(
				XAxis ? To.x : mRectT.anchoredPosition.x,
				YAxis ? To.y : mRectT.anchoredPosition.y
			);
		} else {
			mRectT.anchoredPosition = new Vector2(
				XAxis ? TweenFloat( TweenType, From.x, To.x, ratio ) : mRectT.anchoredPosition.x,
				YAxis ? TweenFloat( TweenType, From.y, To.y, ratio ) : mRectT.anchoredPosition.y
			);
		}
	}
}
