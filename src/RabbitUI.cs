/*
 * Draws the player's HUD and the stage-clear tally for Rabbit, which calls the show, set and hide
 * methods as it changes state. Awake looks up every widget by name under UIRoot2D, UIRoot3D and
 * ScoreBoard and hides them, so the scene must contain those names. Start prepares the number
 * widgets with the UIResourceManager on the same GameObject. The tally coroutine reveals the board
 * line by line and computes the total. After a click that is not followed by a share press, it
 * moves on to stage 0.
 */
using UnityEngine;
using System.Collections;

public class RabbitUI : MonoBehaviour {
	public Sprite pfHamSprite;
	public Sprite pfRHamSprite;
	const int cWedgeMax = 5;
	const int cHamMax = 5;
	const float cWedgeDistance = 1.2f;
	const float cRayDistance = 40.0f;
	private GameObject mWedges;
	/// <summary>
	/// The five direction markers and their ground shadows, matched by index.
	/// </summary>
	private Entity[] mWedgeArray = new Entity[cWedgeMax];
	private Entity[] mWedgeShadow = new Entity[cWedgeMax];
	private GameObject mHams;
	private UIImageEX[] mHamArray = new UIImageEX[cHamMax];

	private Rabbit mpRabbit;

	private Transform mUIRoot2D;
	private Transform mUIRoot3D;
	private UIImageEX mGuage;
	private UIImageEX mGuageFill;
	private UIImageEX mGuageNeedle;
	private Transform mHamShadow;
	// 画面内のスコア
	private UIFadeNumber mGainScore;

	// ステージクリア時表示スコア
	GameObject mScoreBoard;
	GameObject mApple;
	UIMultiNumber7 mAppleNum;
	UIMultiNumber7 mAppleScore;
	GameObject mHamNum;
	UIImageEX[] mHamScoreArray = new UIImageEX[cHamMax];
	GameObject mHamMinus;
	UIMultiNumber7 mHamScore;
	GameObject mStar;
	UIMultiNumber7 mStarScore;
	UIMultiNumber7 mTotalScore;
	GameObject mTweetButton;
	int mTotalScoreNum;
	bool mIsPushedTweet;

	void Awake() {
		mpRabbit = GetComponent<Rabbit>();
		mUIRoot2D = GameObject.Find("UIRoot2D").transform;
		mUIRoot3D = GameObject.Find("UIRoot3D").transform;

		Transform wedge_tr = mUIRoot3D.Find("Wedges");
		mWedges = wedge_tr.gameObject;
		for(int i = 0;i < cWedgeMax;i ++) {
			mWedgeArray[i] = new Entity(wedge_tr.Find("Wedge0" + i));
			mWedgeShadow[i] = new Entity(wedge_tr.Find("BlobShadow0" + i));
		}
		mWedges.SetActive(false);

		Transform ham_tr = mUIRoot2D.Find("Hams");
		mHams = ham_tr.gameObject;
		for(int i = 0;i < cHamMax;i ++) {
			mHamArray[i] = new UIImageEX(ham_tr, "Ham0" + i);
		}
		mHams.SetActive(false);

		mHamShadow = mUIRoot3D.Find("HamBlobShadow");
		mGuage = new UIImageEX(mUIRoot2D, "Guage");
		mGuageFill = new UIImageEX(mGuage.getTransform(), "GuageFill");
		mGuageNeedle = new UIImageEX(mGuage.getTransform(), "GuageNeedle");
		mGainScore = Util.GetComponentSafe<UIFadeNumber>(mUIRoot2D, "GainScore");
		mGainScore.gameObject.SetActive(false);

		// 最終スコア
		mScoreBoard = GameObject.Find("ScoreBoard");
		Transform trbase = mScoreBoard.transform;
		mApple = trbase.Find("Apple").gameObject;
		mAppleNum = Util.GetComponentSafe<UIMultiNumber7>(trbase, "AppleNum");
		mAppleScore = Util.GetComponentSafe<UIMultiNumber7>(trbase, "AppleScore");
		mStar = trbase.Find("Star").gameObject;
		mStarScore = Util.GetComponentSafe<UIMultiNumber7>(trbase, "StarScore");
		Transform hamnum_tr = trbase.Find("HamNum");
		mHamNum = hamnum_tr.gameObject;
		for(int i = 0;i < cHamMax;i ++) {
			mHamScoreArray[i] = new UIImageEX(hamnum_tr, "Ham0" + i);
		}
		mHamMinus = trbase.Find("HumMinus").gameObject;
		mHamScore = Util.GetComponentSafe<UIMultiNumber7>(trbase, "HamScore");
		mTotalScore = Util.GetComponentSafe<UIMultiNumber7>(trbase, "TotalScore");
		mTweetButton = trbase.Find("TweetButton").gameObject;

		// 非表示にしておく
		mApple.SetActive(false);
		mAppleNum.gameObject.SetActive(false);
		mAppleScore.gameObject.SetActive(false);
		mHamNum.SetActive(false);
		mHamMinus.SetActive(false);
		mHamScore.gameObject.SetActive(false);
		mTotalScore.gameObject.SetActive(false);
		mTweetButton.SetActive(false);
		mStar.SetActive(false);
		mStarScore.gameObject.SetActive(false);
		mGuage.setActive(false);
		mScoreBoard.SetActive(false);
	}
	void Start () {
		// Every number widget starts with the Big digit style from the UIResourceManager on the
		// rabbit's GameObject.
		UIResourceManager resource_manager = mpRabbit.GetComponent<UIResourceManager>();
		mAppleNum.setup(resource_manager, UINumberType.Big, 91.0f);
		mAppleScore.setup(resource_manager, UINumberType.Big, 91.0f);
		mHamScore.setup(resource_manager, UINumberType.Big, 91.0f);
		mTotalScore.setup(resource_manager, UINumberType.Big, 91.0f);
		mGainScore.setup(resource_manager, UINumberType.Big, 91.0f);
		mStarScore.setup(resource_manager, UINumberType.Big, 91.0f);
	}

	public void showHams() {
		mHams.SetActive(true);		// 残基
	}
	// 場に落ちる影
	public void setHamShadow(Vector3 pos) {
		mHamShadow.position = pos;
	}
	// 進行方向ウェッジ
	public void setWedge(Vector3 origin, Quaternion rot) {
		// Marker i sits (i+1)×1.2 units ahead, so the five span 1.2 to 6.0.
		Vector3 vec = rot * new Vector3(0, 0, cWedgeDistance);
		Vector3 offset_ray = new Vector3(0, cRayDistance, 0);
		Ray ray = new Ray(Vector3.zero, Vector3.down);
		RaycastHit hit;

		mWedges.SetActive(true);
		for(int i = 0;i < cWedgeMax;i ++) {
			mWedgeArray[i].t.position = origin + (vec * (i + 1));
			mWedgeArray[i].t.rotation = rot;
			// Casts down from 40 units above the marker for 40 units, so only ground between the
			// marker's height and 40 above it is found; with no hit, the marker keeps the origin's
			// height.
			ray.origin = mWedgeArray[i].t.position + offset_ray;
			if(Physics.Raycast(ray, out hit, cRayDistance, Rabbit.cGroundMask)) {
				mWedgeArray[i].t.setY(hit.point.y);
			}
			// The shadow follows the marker after any drop onto the ground.
			mWedgeShadow[i].t.position = mWedgeArray[i].t.position;
		}
	}
	public void clearWedge() {
		mWedges.SetActive(false);
	}

	public void setGuage(float jump, float power) {
		mGuage.setActive(true);
		mGuageFill.setFill(power);
		// The needle turns from 0 to 80 degrees as jump goes from 0 to 1.
		mGuageNeedle.setRot(new Vector3(0, 0, jump * 80));
	}
	public void hideGuage() {
		mGuage.setActive(false);
	}

	public void setLife(int life) {
		// Zero or more shows that many normal icons; a negative count shows its size in red icons,
		// e.g. −2 gives two red ones; at most cHamMax are shown either way.
		if(life >= 0) {
			for(int i = 0;i < cHamMax;i ++) {
				mHamArray[i].setActive(i < life);
				mHamArray[i].setSprite(pfHamSprite);
			}
		} else {
			life *= -1;
			for(int i = 0;i < cHamMax;i ++) {
				mHamArray[i].setActive(i < life);
				mHamArray[i].setSprite(pfRHamSprite);
			}
		}
	}

	public void showScore() {
		StartCoroutine(seq_showScore());
	}
	IEnumerator seq_showScore() {
		// スコアを表示する前処理
		mScoreBoard.SetActive(true);

		// Each board line appears 0.2 s after the previous one, with a click sound.
		yield return new WaitForSeconds(0.2f);
		mApple.SetActive(true);
		mAppleNum.gameObject.SetActive(true);
		mAppleNum.setNumber(mpRabbit.getAppleNum());
		mpRabbit.getWorld().getAudio().playSE(ESeID.Click);

		yield return new WaitForSeconds(0.2f);
		mAppleScore.gameObject.SetActive(true);
		mAppleScore.setNumber(mpRabbit.getAppleScore());
		mpRabbit.getWorld().getAudio().playSE(ESeID.Click);

		yield return new WaitForSeconds(0.2f);
		mHamNum.SetActive(true);
		// Applies the same normal/red icon rule as setLife to the board's own icon row.
		int ham_life = mpRabbit.getLife();
		if(ham_life >= 0) {
			for(int i = 0;i < cHamMax;i ++) {
				mHamScoreArray[i].setActive(i < ham_life);
				mHamScoreArray[i].setSprite(pfHamSprite);
			}
		} else {
			ham_life *= -1;
			for(int i = 0;i < cHamMax;i ++) {
				mHamScoreArray[i].setActive(i < ham_life);
				mHamScoreArray[i].setSprite(pfRHamSprite);
			}
		}
		mpRabbit.getWorld().getAudio().playSE(ESeID.Click);

		yield return new WaitForSeconds(0.2f);
		// The life bonus is 100 per remaining life, floored at −500: life 2 gives 200, −3 gives
		// −300, −7 gives −500.
		int ham_score = Mathf.Max(-500, mpRabbit.getLife() * 100);
		mHamScore.gameObject.SetActive(true);
		// A negative bonus switches to red digits and shows the minus sign, because setNumber
		// below receives the absolute value.
		if(mpRabbit.getLife() < 0) {
			mHamMinus.SetActive(true);
			mHamScore.setup(mpRabbit.GetComponent<UIResourceManager>(), UINumberType.BigRed, 91.0f);
		}
		mHamScore.setNumber(Mathf.Abs(Mathf.Min(9999, ham_score)));
		mpRabbit.getWorld().getAudio().playSE(ESeID.Click);

		yield return new WaitForSeconds(0.2f);
		mStar.SetActive(true);
		mpRabbit.getWorld().getAudio().playSE(ESeID.Click);

		yield return new WaitForSeconds(0.2f);
		mStarScore.gameObject.SetActive(true);
		// Clearing stage index n is worth (n+1)×1000.
		mStarScore.setNumber((mpRabbit.getWorld().getStageID() + 1) * 1000);
		mpRabbit.getWorld().getAudio().playSE(ESeID.Click);

		yield return new WaitForSeconds(0.4f);
		// The total is the sum of the three parts and never goes below zero: stage 0, apple score
		// 600 and life −3 give −300 + 600 + 1000 = 1300.
		mTotalScoreNum = Mathf.Max(0, ham_score + mpRabbit.getAppleScore() + (mpRabbit.getWorld().getStageID() + 1) * 1000);
		mTotalScore.gameObject.SetActive(true);
		mTotalScore.setNumber(mTotalScoreNum);

		mTweetButton.SetActive(true);
		mpRabbit.getWorld().getAudio().playSE(ESeID.star);

		// Each pass clears the flag, then waits for a left-button release plus 0.5 s. If
		// tweetScore ran in that window, the click was a share and the loop waits again; otherwise
		// the game moves on.
		while(true) {
			mIsPushedTweet = false;
			yield return new WaitUntil(()=>Input.GetMouseButtonUp(0));
			mpRabbit.getWorld().getAudio().playSE(ESeID.Click);
			yield return new WaitForSeconds(0.5f);
			if(mIsPushedTweet == false) {
				break;
			}
		}
		mpRabbit.getWorld().enterNextStage(0);
	}
	public void tweetScore() {
		// Builds the share text from the one-based stage number, the apple count and the total
		// kept from the tally.
		naichilab.UnityRoomTweet.Tweet("YOUR_GAME_ID", "【はむころりん（仮）】 ステージ " + (mpRabbit.getWorld().getStageID() + 1) + "　りんご " + mpRabbit.getAppleNum() + " コ　最終スコア " + mTotalScoreNum + " てん", "unityroom", "unity1week");
		// Tells the tally loop that the last click was a share, not a request to continue.
		mIsPushedTweet = true;
	}
	// スコアを加算している間の表示
	public void gainScore(int score, Vector3 pos) {
		mGainScore.gameObject.SetActive(true);
		mGainScore.setNumber(score);
		// Places the floating number at the rabbit's position in screen pixels.
		mGainScore.setPos(Camera.main.WorldToScreenPoint(pos));
	}
}
