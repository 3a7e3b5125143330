/*
 * Shows the score held by SequenceData in the "Score" text when the scene starts. Each frame it
 * polls the retry button. When the button is touched and a SequenceLoader is found on
 * "MasterCanvas", it resets the score and loads stage 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreScene : MonoBehaviour {

	UIButtonEX mButtonRetry;

	void Start()
	{
		SequenceData seq_data = SequenceData.GetInstance();

		// スコアを表示。
		Text text_score = Util.GetComponentSafe<Text>( transform, "Score" );
		text_score.text = "Your Score: {0}".FormatWith( seq_data.getScore() );

		// ボタン存在チェック
		mButtonRetry = Util.GetComponentSafe<UIButtonEX>( transform, "Buttons/ButtonRetry" );
	}

	void Update()
	{
		if( mButtonRetry.isTouched() ) {
			SequenceLoader loader = Util.GetComponentSafe<SequenceLoader>( "MasterCanvas" );
			if( loader ) {
				SequenceData seq_data = SequenceData.GetInstance();
				seq_data.resetScore();

				loader.enterNextStage( 1 );
			}
		}
	}
}
