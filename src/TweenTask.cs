/*
 * Serializable pairing of a task type with one integer parameter, which can be edited in the
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class TweenTask
{
	public TweenTaskType TaskType;
	public int Param;
}
