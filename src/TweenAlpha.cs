/*
 * Fades the alpha of a Text, or of an Image when there is no Text, from From to To by mTime /
 * Duration. The RGB values are read once at init and kept. mIsText turns false only when an Image
 * is used.
 */
using UnityEngine;

[AddComponentMenu("UITween/Alpha")]
public class TweenAlpha : UITween
{
	public float From;
	public float To = 1.0f;

	bool mIsText = true;
	protected Color mColor;
	UnityEngine.UI.Graphic /*MaskableGraphic*/ mMaterial;

	public bool isText() { return mIsText;}
 

	// Unity 関数

	protected override void initImpl()
	{
		mMaterial = GetComponent<UnityEngine.UI.Text>();
		if( mMaterial == null )
		{
			mMaterial = GetComponent<UnityEngine.UI.Image>();
			if( mMaterial != null ) {
				mIsText = false;
			}
		}
		mColor = mMaterial.color;
		// Only the cached copy gets the From alpha; the graphic changes at the first update.
		mColor.a = From;
	}
	
	protected override void updateImpl()
	{
		mColor.a = TweenFloat( TweenType, From, To, mTime / Duration );
		mMaterial.color = mColor;
	}
}
