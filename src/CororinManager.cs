/*
 * Holds character prefabs and sprites indexed by ECororinID, a static stats table loaded from a
 * text resource, and lookups for names and skill types. changeCororin replaces the scene character
 * with another prefab and carries over its position, rotation and state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/*	コロリンオブジェクトを管理するクラス！
 * Prefab も管理する。
 */
public class CororinManager : MonoBehaviour
{
	public const int	cCororinMax = 24;
	
	/// <summary>
	/// Indexed by the id cast to int, so ids must be below cCororinMax.
	/// </summary>
	public GameObject[]	CororinList = new GameObject[ cCororinMax ];
	public Sprite[]		CororinSpriteList = new Sprite[ cCororinMax ];

	/// <summary>
	/// Shared by every instance and filled only by LoadCharaData.
	/// </summary>
	static Dictionary<ECororinID, CororinData>	mCororinData = new Dictionary<ECororinID, CororinData>();
	
	public CororinManager() {
	}
	
	public Sprite getCororinSprite( ECororinID id ) {
		return	CororinSpriteList[ (int)id ];
	}

	public void changeCororin( ECororinID new_cororin ) {
		GameObject	new_obj = CororinList[ (int)new_cororin ];
		// A missing prefab leaves the current character in place.
		if( new_obj == null ) return;
		// The old object is found by name before the new one takes that name; then it hands over
		// its state and is destroyed.
		Cororin		prev = Util.GetComponentSafe< Cororin >( "Ham" );
		GameObject	obj = GameObject.Instantiate( new_obj );
		obj.name = "Ham";
		obj.GetComponent< Cororin >().copyState( prev );
		prev.destroy();
	}
	
	public static CororinData	GetData( ECororinID id ) {
		// Throws if LoadCharaData has not loaded this id.
		return	mCororinData[ id ];
	}

	public static string		GetCharaName( ECororinID id ) {
		// Message ids are the character id offset by 100.
		return	Messages.GetMessage( (int)id + 100 );
	}

	public static ESkillType	GetSkillType( ESkillID skill ) {
		switch(skill)
		{
		case ESkillID.Dash:			return ESkillType.Shoot;
		case ESkillID.Bomb:			return ESkillType.Shoot;
		case ESkillID.BombDash:		return ESkillType.Shoot;
		case ESkillID.Jump:			return ESkillType.Shoot;
		case ESkillID.Hijump:		return ESkillType.Shoot;

		case ESkillID.Dossun:		return ESkillType.Braking;
		case ESkillID.Glide:		return ESkillType.Braking;
		case ESkillID.Funbari:		return ESkillType.Braking;
		case ESkillID.Shrink:		return ESkillType.Braking;

		case ESkillID.Clairvoyance:	return ESkillType.Passive;

		case ESkillID.Waterwalk:	return ESkillType.Rolling;
		case ESkillID.Icewalk:		return ESkillType.Rolling;
		case ESkillID.Bouncy:		return ESkillType.Rolling;
		case ESkillID.Backspin:		return ESkillType.Rolling;
		case ESkillID.Topspin:		return ESkillType.Rolling;

		case ESkillID.Candyholic:	return ESkillType.Passive;
		case ESkillID.Hungry:		return ESkillType.Passive;
		case ESkillID.Stamina:		return ESkillType.Passive;
		// Any unlisted skill, including Invalid, counts as Passive.
		default:					return ESkillType.Passive;
		}
	}
	
	/// <summary>
	/// Parses a comma-separated text asset. The first two lines are dropped, lines with fewer than
	/// 7 fields are skipped, and names are mapped through enum dictionaries, so an unknown name
	/// throws. Dictionary.Add throws on a repeated id, including when this runs twice.
	/// </summary>
	public static void LoadCharaData() {
		Dictionary<string,ECororinID>	id_map = Util.CreateEnumDictionary< ECororinID >();
		Dictionary<string,EFamilyID>	family_map = Util.CreateEnumDictionary< EFamilyID >();
		Dictionary<string,ECororinSize>	size_map = Util.CreateEnumDictionary< ECororinSize >();
		Dictionary<string,ECororinAngle>	angle_map = Util.CreateEnumDictionary< ECororinAngle >();
		Dictionary<string,ESkillID>	skill_map = Util.CreateEnumDictionary< ESkillID >();
		TextAsset text = Resources.Load( "HamData" ) as TextAsset;
		List<string> lines = text.text.Split( '\n' ).ToList();
		lines.RemoveAt( 0 );	// 1行目はコメント
		lines.RemoveAt( 0 );	// 2行目は項目名
		foreach(var line in lines)
		{
			List<string> datas = line.Split( ',' ).ToList();
			if( datas.Count < 7 ) continue;	// 不正、読み込み不可能！
			CororinData	data = new CororinData();
			data.id		= id_map[ datas[ 0 ] ];
			data.family	= family_map[ datas[ 1 ] ];
			data.size	= size_map[ datas[ 2 ] ];
			data.angle	= angle_map[ datas[ 3 ] ];
			data.power_base	= Util.SmartParse( datas[ 4 ] );
			data.bonus_base	= Util.SmartParse( datas[ 5 ] );
			data.skill	= skill_map[ datas[ 6 ] ];
			data.power	= data.power_base;	// 0ではなくベースの値を入れておく
			mCororinData.Add( data.id, data );
		}
	}
};
