/*
 * Tweens an Image's fillAmount from From to To by mTime / Duration. The defaults fill it from 0 to
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UITween/Fill")]
public class TweenFill : UITween
{

	public float From;
	public float To = 1.0f;

	Image mMaterial;
	
	protected override void initImpl()
	{
		mMaterial = GetComponent<Image>();
	}

	protected override void updateImpl()
	{
		mMaterial.fillAmount = (TweenFloat( TweenType, From, To, mTime / Duration ) );
	}
}
