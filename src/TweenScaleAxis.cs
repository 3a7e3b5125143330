/*
 * Tweens the local scale only on the axes whose flags are set; the other axes keep their current
 * values. All flags default to false, so nothing changes until at least one is ticked.
 */
using UnityEngine;

[AddComponentMenu("UITween/ScaleAxis")]
public class TweenScaleAxis : UITween
{
	public Vector3 From;
	public Vector3 To;

	public bool XAxis;
	public bool YAxis;
	public bool ZAxis;

	protected override void initImpl()
	{
	}

	protected override void updateImpl()
	{
		float ratio = mTime / Duration;
		mTransform.localScale = new Vector3(
			XAxis ? TweenFloat( TweenType, From.x, To.x, ratio ) : mTransform.localScale.x,
			YAxis ? TweenFloat( TweenType, From.y, To.y, ratio ) : mTransform.localScale.y,
			ZAxis ? TweenFloat( TweenType, From.z, To.z, ratio ) : mTransform.localScale.z );
	}
}
