/*
 * Moves between stage scenes loaded additively: a coroutine fades out, removes the Ham character,
 * unloads the current stage scene, loads the next one and fades back in. Start loads stage 1
 * without the fade-out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SequenceLoader : MonoBehaviour {

	bool           mIsLoading;

	int            mCurrentStage = -1;
	UIController   mFader;
	const float    cSceneFaderSpeed = 0.5f;

	// SCENE
	void Start(){
		mFader = Util.GetComponentSafe<UIController>("LoadingPanel");
		enterNextStage(1,true);
	}

	public void enterNextStage(int stage_num,bool no_begin=false){
		StartCoroutine(seq_enterScene(stage_num,no_begin));
	}
	IEnumerator seq_enterScene(int stage_num,bool no_begin){
		mIsLoading = true;

		if ( !no_begin ){
			// 一度アウトゲームに入る
			beginSceneFader();
		}
		// This wait runs even when no_begin skips the fade-out.
		yield return new WaitForSeconds(cSceneFaderSpeed);

		// Hamを破棄する
		var ham = Util.GetComponentSafe<Cororin>("Ham");
		if ( ham ){
			ham.destroy();
		}

		// ひとつ前のをアンロード（非同期）
		var unload = mCurrentStage >= 0 ? SceneManager.UnloadSceneAsync(getSceneName(mCurrentStage)): null;
		// アンロードが終わるまで待つ。
		yield return new WaitUntil(() => unload == null || unload.isDone);
		yield return null;

		// シーンを追加でロードする（非同期）
		var load = SceneManager.LoadSceneAsync(getSceneName(stage_num),LoadSceneMode.Additive);
		// シーンが読み終わるまで待つ。
		yield return new WaitUntil(() => load.isDone);

		mCurrentStage = stage_num;
	
		endSceneFader();
		mIsLoading = false;
	}

	// stage番号からシーン名を取得
	string getSceneName(int stage_num){
		// Stage 1 becomes "Stage0001".
		return "Stage{0:D4}".FormatWith(stage_num);
	}

	// シーンを開く
	private void beginSceneFader(){
		mFader.playReverse();
	}

	// シーンを閉じる
	private void endSceneFader(){
		mFader.resetAndPlay(false);
	}

}
