/*
 * Blinks a MeshRenderer and/or an Image, whichever are present, by toggling their enabled flag
 * every Interval seconds after an initial Wait. The reset hook shows both and schedules the first
 * toggle. The done hook hides both. Once mTime exceeds Duration they are forced hidden every
 * frame.
 */
using UnityEngine;


[AddComponentMenu("UITween/Blink")]
public class TweenBlink : UITween
{
	MeshRenderer mRenderer;
	UnityEngine.UI.Image mImage;

	public float Wait;
	public float Interval = 1.0f;
	float mNext;
	bool mIsEnabled = true;
	
	// Unity 関数

	protected override void initImpl()
	{
		// 対応してる 3DGUI
		mRenderer = GetComponent<MeshRenderer>();

		// 対応してる 2DGUI
		mImage = GetComponent<UnityEngine.UI.Image>();
	}

	protected override void resetImpl()
	{
		if( mRenderer ) { mRenderer.enabled = true; }
		if( mImage ) { mImage.enabled = true; }

		// The first toggle hides the target. With Wait 0 and Interval 1 it is hidden at once,
		// shown at 1 s and hidden again at 2 s.
		mNext = Time.time + Wait;
		mIsEnabled = true;
	}

	protected override void doneImpl()
	{
		if( mRenderer ) { mRenderer.enabled = false; }
		if( mImage ) { mImage.enabled = false; }

		mIsEnabled = false;
	}

	protected override void updateImpl()
	{
		const bool enabled = true;
		if( Time.time >= mNext ) {
			mNext = Time.time + Interval;
			
			// 1 -> 0, 0(Invisible) -> 1(Visible)
			mIsEnabled ^= enabled;

			// 時間経過で、切り替えたり
			if( mRenderer ) { mRenderer.enabled = mIsEnabled; }
			if( mImage ) { mImage.enabled = mIsEnabled; }
		}

		// アニメが終了したり
		if( Duration < mTime ) {
			if( mRenderer ) { mRenderer.enabled = false; }
			if( mImage ) { mImage.enabled = false; }
		}
	}
}
