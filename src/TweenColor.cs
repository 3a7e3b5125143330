/*
 * Tweens the colour of a Text, or of an Image when there is no Text, from From to To. Each of r,
 * g, b and a is interpolated separately with the same ratio mTime / Duration. Init applies From at
 * once, so the graphic starts at that colour before the first update.
 */
using UnityEngine;

[AddComponentMenu("UITween/Color")]
public class TweenColor : UITween
{
	public Color From = Color.white;
	public Color To = Color.white;
	
	bool mIsText = true;
	protected Color mColor;
	UnityEngine.UI.Graphic /*MaskableGraphic*/ mMaterial;

	public bool isText() { return mIsText;}

	protected override void initImpl()
	{
		mMaterial = GetComponent<UnityEngine.UI.Text>();
		if( mMaterial == null )	{
			mMaterial = GetComponent<UnityEngine.UI.Image>();
			if( mMaterial != null ) {
				mIsText = false;
			}
		}
		mMaterial.color = From;
	}
	
	protected override void updateImpl()
	{
		// One ratio feeds all four channels, so they all arrive together.
		float ratio = mTime / Duration;
		mMaterial.color = new Color(
			TweenFloat(TweenType, From.r, To.r, ratio),
			TweenFloat(TweenType, From.g, To.g, ratio),
			TweenFloat(TweenType, From.b, To.b, ratio),
			TweenFloat(TweenType, From.a, To.a, ratio)
		);
	}
}
