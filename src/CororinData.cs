/*
 * Stats record for one character: identity, family, size, launch angle index, base values and
 * skill, plus level, exp, power and skill level, which growth changes. The copy constructor
 * duplicates every field into a new object, and the default constructor sets Invalid ids and ones.
 */
using UnityEngine;

public class CororinData
{
	public ECororinID		id;						// このcororinのIDを記録する。
	public EFamilyID		family;
	public ECororinSize		size;
	public ECororinAngle	angle;
	public int				power_base;
	public int				bonus_base;
	public ESkillID			skill;

	// 以下は育成で変化する
	public int				level;
	public int				exp;
	public int				power;			// 効果の強さ
	public int				skill_level;	// スキルLv

	public CororinData( CororinData data ) {
		id = data.id;
		family = data.family;
		size = data.size;
		angle = data.angle;
		power_base = data.power_base;
		bonus_base = data.bonus_base;
		skill = data.skill;
		level = data.level;
		exp = data.exp;
		power = data.power;
		skill_level = data.skill_level;
	}

	public CororinData() {
		id			= ECororinID.Invalid;
		family		= EFamilyID.Invalid;
		size		= ECororinSize.Small;
		angle		= ECororinAngle.Zero;
		power_base	= 1;
		bonus_base	= 1;
		skill		= ESkillID.Invalid;
		level		= 1;
		exp			= 0;
		power		= 1;
		skill_level = 1;
	}
};
