/*
 * Applies the quality level index set in the Inspector once, at scene start.
 */
using UnityEngine;

public class QualitySetter : MonoBehaviour {

    public int TempQuality;

	// Use this for initialization
	void Start () {
        QualitySettings.SetQualityLevel(TempQuality);
	}

}
