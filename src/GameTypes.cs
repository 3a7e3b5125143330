/*
 * Ids shared across the game: sound effects, fruits, languages, message ids, directions and touch
 * states.
 */

/// <summary>AudioManager finds a child named after each member.</summary>
public enum ESeID {
	Click = 0,
	aiming,
	Shoot0,
	jump00,
	pick,
	star,
	Clear,
}

/// <summary>Indexes UIManager2D's fruit sprites.</summary>
public enum EFruitType {
	Apple = 0,
	Banana,
	Pear,
	Strawberry,
	Star,
	Invalid,
}

/// <summary>Message00 holds one column per language, in this order.</summary>
public enum ELanguage {
	Japanese = 0,
	English,
}

public enum MessageID {
	S0_POWER = 10,
}

public enum EDirec {
	invalid,
	up,
	down,
	left,
	right,
}

/// <summary>Ordered: TouchInput compares them with &lt; and &gt;=.</summary>
public enum ETouchState {
	Touch,
	Press,
	Up,
	Released,
}
