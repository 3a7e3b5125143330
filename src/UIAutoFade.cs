/*
 * Sets an Image's alpha each frame by lerping from 1 to 0 with Util.GetRatio of the time since
 * Start against fadeBeginSec and fadeFinishSec, then destroys the object once fadeFinishSec has
 * passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIAutoFade : MonoBehaviour
{
    public float fadeBeginSec = 2.0f;
    public float fadeFinishSec = 4.0f;
    float now;

    void Start()
    {
        StartCoroutine( seq_fade() );
    }

    IEnumerator seq_fade()
    {
        var img = GetComponent<Image>();

        while ( true )
        {
            now += Time.deltaTime;
            // The colour is rebuilt as white every frame, so any tint set elsewhere is replaced.
            img.color = new Color( 1, 1, 1, Mathf.Lerp( 1, 0, Util.GetRatio( now, fadeBeginSec, fadeFinishSec ) ) );

            if ( now > fadeFinishSec )
            {
                break;
            }

            yield return null;
        }

        Destroy( gameObject );
    }
}
