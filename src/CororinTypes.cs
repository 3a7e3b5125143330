/*
 * Ids and kinds of the characters (Cororin) and their skills, as HamData names them, and the
 * states a character and the toys that carry it go through.
 */

/// <summary>Indexes arrays of CororinManager.cCororinMax; id + 100 is the name's message id.</summary>
public enum ECororinID {
	Invalid = 0,
	Ham,
	Usa,
	Ham_gold,
}

public enum EFamilyID {
	Invalid = 0,
	Hamster,
	Rabbit,
}

public enum ECororinSize {
	Small = 0,
	Medium,
	Large,
}

/// <summary>Indexes the four-entry angle tables.</summary>
public enum ECororinAngle {
	Zero = 0,
	Low,
	Middle,
	High,
}

/// <summary>A skill's int value is the message id of its name.</summary>
public enum ESkillID {
	Invalid = 200,
	Dash,
	Bomb,
	BombDash,
	Jump,
	Hijump,
	Dossun,
	Glide,
	Funbari,
	Shrink,
	Clairvoyance,
	Waterwalk,
	Icewalk,
	Bouncy,
	Backspin,
	Topspin,
	Candyholic,
	Hungry,
	Stamina,
}

/// <summary>Indexes UICharaSelect.SkillColor.</summary>
public enum ESkillType {
	Shoot = 0,
	Braking,
	Passive,
	Rolling,
}

public enum ECharaState {
	Idle,
	Aim,
	Charge,
	ShootWaiting,
	Shoot,
	Intro,
	Freeze,
	Hell,
	Debilitated,
}

public enum EToyState {
	None,
	Rail,
	Wait,
}
