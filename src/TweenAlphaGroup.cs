/*
 * Fades a CanvasGroup's alpha from From to To by mTime / Duration, which affects every child
 * graphic at once.
 */
using UnityEngine;

[AddComponentMenu("UITween/AlphaGroup")]
[RequireComponent(typeof(CanvasGroup))]

public class TweenAlphaGroup : UITween
{
	public float From;
	public float To = 1.0f;

	CanvasGroup mGroup;

	protected override void initImpl()
	{
		mGroup = GetComponent<CanvasGroup>();
	}

	protected override void updateImpl()
	{
		mGroup.alpha = TweenFloat( TweenType, From, To, mTime / Duration );
	}

}
