/*
 * Flip-book tween for a UI Image: each WaitSec it shows the next entry of Sprites. The reset hook
 * shows the first sprite. The done hook shows the last one and sets mCurrent to -1, which stops
 * further updates. At the end of the array it either wraps to 0 or, when IsLoopSprite is off,
 * stops on the last sprite.
 */
using UnityEngine;
using UnityEngine.UI;

//=================================================================
// インスペクタ上のメニューに名前を追加
//=================================================================
[AddComponentMenu("UITween/SpriteAnimation")]
public class SpriteAnimation : UITween
{
	public Sprite[] Sprites;	// 切替に使うSprite
	public float WaitSec = 0.2f;
	public bool IsLoopSprite = true;
	
	Image mImage;

	int mCurrent;
	float mWait;


	//====================================================
	// Unity 関数

	protected override void initImpl()
	{
		mImage = GetComponent<Image>();
	}

	protected override void resetImpl()
	{
		mCurrent = 0;
		mWait = 0.0f;
		mImage.sprite = Sprites[ mCurrent ];
	}

	protected override void doneImpl()
	{
		mCurrent = -1;
		mWait = 0.0f;	// no use
		mImage.sprite = Sprites[ Sprites.Length-1 ];
	}

	protected override void updateImpl()
	{
		// アニメーションが終了してる場合
		if( mCurrent < 0 ) {
			return;
		}

		// 時間が経過してる場合
		mWait += Time.deltaTime;
		if( WaitSec <= mWait ) {	// (IN)WaitSec [sec], (OUT)mWait [sec]
			// Subtracting keeps the leftover time. For example, with WaitSec 0.2 and a 0.25-second
			// frame, the sprite advances and 0.05 carries over. Only one step happens per call.
			mWait -= WaitSec;

			// スプライトを切替
			++mCurrent;
			if( Sprites.Length <= mCurrent ) {	// 配列制限チェック

				// スプライトのループが無効の場合
				if( !IsLoopSprite ) {			// アニメーションを終了
					// Returning before the assignment below leaves the last sprite on screen.
					mCurrent = -1;
					return;
				}
				// スプライトのループが有効の場合
				mCurrent = 0;

			}
		}
		mImage.sprite = Sprites[ mCurrent ];
	}
}
