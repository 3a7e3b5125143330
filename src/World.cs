/*
 * Per-stage hub: Awake gathers the Ham character, the audio manager (created from pfAudio when no
 * _Audio object exists), the UI root, the session data and its own CororinManager, and the getters
 * expose them. Start begins the music and the character's intro. finishStage waits
 * cStageFinishWait seconds and then asks the SequenceLoader on MasterCanvas for the next stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class World : MonoBehaviour {

	#region variables

	// instances
	Cororin         mpCororin;
	AudioManager    mpAudio;
	UIManager2D     mpUI2D;
	SequenceData    mpSequenceData;
	CororinManager  mpCororinManager;

	[SerializeField]
	private GameObject pfAudio;

	// シーン情報
	[SerializeField]
	private int         mCurrentStage = 0;
	private bool        mIsStageCleared = false;
	private const float cStageFinishWait = 4.0f;

	#endregion

	#region properties
	
	public Cororin getCororin(){return mpCororin;}
	public AudioManager getAudio(){return mpAudio;}
	public UIManager2D getUI2D(){return mpUI2D;}
	public SequenceData getSequenceData(){return mpSequenceData;}
	public CororinManager getCororinManager(){return mpCororinManager;}
	public int getStageID(){return mCurrentStage;}

	#endregion

	#region scene

	void Awake(){
		// インスタンスを取得する
		mpCororin = Util.GetComponentSafe<Cororin>("Ham");
		mpAudio = Util.GetComponentSafe<AudioManager>("_Audio");
		if ( mpAudio == null ){
			// AudioManager marks itself DontDestroyOnLoad, so this copy persists and later stages
			// find it by name.
			var obj = Instantiate(pfAudio);
			obj.name = "_Audio";
			mpAudio = obj.GetComponent<AudioManager>();
		}
		mpUI2D = Util.GetComponentSafe<UIManager2D>("UIRoot2D");
		mpSequenceData = SequenceData.GetInstance();
		mpCororinManager = GetComponent<CororinManager>();
	}

	// Use this for initialization
	void Start () {
		mpAudio.startBGM();
		mpCororin.startIntro();
	}

	#endregion
	
	#region functions

	//
	// シーン中にHamがDestroyされた時などに実行する
	public void rebindHam(){
		// Reassigns the cached reference, since getCororin would otherwise keep returning the old
		// object.
		mpCororin = Util.GetComponentSafe<Cororin>("Ham");
		mpCororin.fixRigidBody();
		mpCororin.clearArrows();
	}

	// 一定時間待ってからOutGameに進む
	public void finishStage(int next_stage){
		// Only the first call per World instance schedules the transition; later calls are
		// ignored.
		if ( mIsStageCleared ){
			return;
		}
		mIsStageCleared = true;
		StartCoroutine(seq_finishStage(next_stage));
	}
	IEnumerator seq_finishStage(int next_stage){
		yield return new WaitForSeconds(cStageFinishWait);

		var s = Util.GetComponentSafe<SequenceLoader>("MasterCanvas");
		if ( s ){
			s.enterNextStage(next_stage,false);
		}
	}

	//=========================================
	// シーンを跨いで遷移を行うのはSequenceLoaderが適任。
	public void enterNextStage(int next_stage){
		string scene_name = "Stage{0:D4}".FormatWith(next_stage);
		// The default Single mode unloads every open scene, unlike the additive loads in
		// SequenceLoader.
		SceneManager.LoadScene(scene_name);
	}

	#endregion
}
