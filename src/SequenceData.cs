/*
 * Session state that spans scenes, held on one lazily created DontDestroyOnLoad object: language,
 * score, stamina with the fruit stored in each filled slot, and the party. Start loads messages in
 * the current language and the character data, then builds a fixed five-member party from them, so
 * setLanguage must run before Start.
 */
using UnityEngine;
using System.Collections.Generic;

// シーンを跨いで使う情報たち
//   ゲームの概念からは逸れている質のもの。
//   scoreとか
public class SequenceData : MonoBehaviour {

	// 言語
	ELanguage mLanguage;

	// スコア情報

	// 現在のスコア
	int mScore;

	//
	// mOwnedCororins, mMembers に対するアクセス
	//
	public const int cMaxMembers  = 5;
	public const int cMaxStamina  = 5;

	// 参加しているコロリン
	CororinData[]     mMembers        = new CororinData[cMaxMembers];
	CororinData[]     mOwnedCororins  = new CororinData[CororinManager.cCororinMax];

	// スタミナ
	int       mStamina = cMaxStamina;
	EFruitType[]   mStaminaFruits = new EFruitType[cMaxStamina] ;

	// singleton
	static SequenceData mInstance = null;

	//――――――――――――――――――――――――――――――――――――
	// 言語情報へのアクセス
	public void setLanguage(ELanguage lang){
		mLanguage = lang;
	}
	public ELanguage getLanguage(){
		return mLanguage;
	}

	// メンバーへのアクセス
	public CororinData getMember(int index){
		return mMembers[index];
	}
	public CororinData getOwned(ECororinID id){
		return mOwnedCororins[(int)id];
	}

	// スタミナ周りにアクセスする
	public void setStamina(int s){
		mStamina = s;
	}
	public void addStamina(EFruitType fruit){
		// mStamina counts the filled slots and is also the next free index: at 3, the fruit goes
		// into slot 3 and the count becomes 4.
		mStaminaFruits[mStamina] = fruit;
		mStamina ++;
	}
	// スタミナを使う、というか減らす
	public void useStamina(){
		// The reverse of addStamina: the count drops first, so the last filled slot is the one
		// cleared.
		mStamina --;
		mStaminaFruits[mStamina] = EFruitType.Invalid;
	}
	public int getStamina(){
		return mStamina;
	}
	public EFruitType getStaminaFruits(int index){
		return mStaminaFruits[index];
	}
	/// <summary>
	/// Returns the live array, so changes made by the caller alter the stored fruits.
	/// </summary>
	public EFruitType[] getStaminaFruitsArray(){
		return mStaminaFruits;
	}

	// スコアを加算
	public void addScore(int s){
		mScore += s;
	}
	public int getScore(){
		return mScore;
	}
	// スコアとスタミナをリセット
	public void resetScore(){
		mScore = 0;
		mStamina = cMaxStamina;
		// The new array starts with every slot at the enum's zero value.
		mStaminaFruits = new EFruitType[cMaxStamina];
	}

	// 唯一取得用
	public static SequenceData GetInstance(){
		// Start runs on a later frame, not inside this call, so messages are not loaded yet when
		// it returns.
		if ( mInstance == null ){
			var obj = new GameObject("_SequenceData");
			mInstance = obj.AddComponent<SequenceData>();
			DontDestroyOnLoad(obj);
		}
		return mInstance;
	}

	//――――――――――――――――――――――――――――――――――――

	/// SCENE
	void Awake(){
	}
	void Start(){
		Messages.LoadMessages(getLanguage());
		CororinManager.LoadCharaData();
		setupMembers();
	}

	// メンバーをセットする
	private void setupMembers(){
		mMembers[0] = new CororinData(CororinManager.GetData(ECororinID.Ham));
		mMembers[1] = new CororinData(CororinManager.GetData(ECororinID.Usa));
		mMembers[2] = new CororinData(CororinManager.GetData(ECororinID.Ham_gold));
		mMembers[3] = new CororinData(CororinManager.GetData(ECororinID.Ham));
		mMembers[4] = new CororinData(CororinManager.GetData(ECororinID.Usa));
	}

	/// UTILITY
	private List<CororinData> createOwnedList(){
		var list = new List<CororinData>();
		for ( int i = 0, i_max = CororinManager.cCororinMax; i < i_max; i++ ){
			if ( mOwnedCororins[i] != null ){
				list.Add(mOwnedCororins[i]);
			}
		}
		return list;
	}
}
