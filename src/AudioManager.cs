/*
 * Persistent sound player that finds its music and effect AudioSources among its children by name
 * during Awake and plays them on request.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	//
	// base
	AudioSource mBGM;
	Transform mTransform;
	AudioSource[] mSEList = new AudioSource[cSEMax];

	const int cSEMax = 11;

	void Awake () {
		DontDestroyOnLoad(this.gameObject);

		mTransform = this.transform;
		mBGM = Util.GetComponentSafe<AudioSource>(mTransform,"BGM");
		// Each effect child is named after its ESeID member and stored at that member's int index.
		for ( var i = ESeID.Click; (int)i < cSEMax; ++i ){
			mSEList[(int)i] = Util.GetComponentSafe<AudioSource>(mTransform,i.ToString());
		}

	}

	public void playSE(ESeID id){
		if ( mSEList[(int)id] != null ){
			mSEList[(int)id].Play();
		}
	}

	public void playClearJingle(){
		mBGM.Stop();
		playSE(ESeID.Clear);
	}

	public void startBGM(){
		if ( !mBGM.isPlaying ){
			mBGM.Play();
		}
	}

}
