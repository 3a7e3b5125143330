/*
 * Kinds used by the UI scripts: the UI's modes, animation (UIController) ids, button shapes,
 * number styles and the tween steps and curves.
 */

public enum EUIState {
	Idle,
	Rotate,
	Menu,
}

/// <summary>UIController ids on the buttons.</summary>
public enum EUIAnim {
	HideButton = 0,
}

/// <summary>UIController ids on the fruit icons.</summary>
public enum EFruitAnim {
	Appear = 0,
	Sparkle,
}

public enum EUIButtonType {
	Circle,
	Rect,
}

public enum UINumberType {
	Big,
	BigRed,
}

public enum TweenTaskType {
	NewTask,
	ReverseTask,
	Wait,
	WaitUntil,
	Loop,
	Disable,
}

public enum ETweenType {
	Linear,
	Curve,
	InExpo,
	OutExpo,
	InOutExpo,
	SinCurve,
	Random,
	Noise1F,
}
