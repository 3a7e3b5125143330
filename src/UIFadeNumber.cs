/*
 * UIMultiNumber7-based number that drifts 100 units upward with an OutCube ease and fades out,
 * both driven by Util.GetRatio of elapsed time against 2 seconds; setPos restarts the effect at a
 * new position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFadeNumber : UIMultiNumber7
{
    private Transform mTransform;
    private CanvasGroup mGroup;
    private Vector3 origin;
    private float time = 0;

    protected override void startImpl()
    {
        mTransform = transform;
        origin = mTransform.position;
        mGroup = GetComponent<CanvasGroup>();
    }

    protected override void updateImpl()
    {
        time += Time.deltaTime;
        mTransform.setY( Ease.OutCube( origin.y, origin.y + 100, Util.GetRatio( time, 2.0f ) ) );
        mGroup.alpha = Mathf.Lerp( 1f, 0f, Util.GetRatio( time, 2.0f ) );
        
    }

    public void setPos( Vector3 pos )
    {
        // Sets itself up on demand when setPos runs before startImpl.
        if ( mTransform == null )
        {
            startImpl();
        }
        mTransform.position = pos;
        origin = pos;
        // Stays invisible until the next updateImpl sets alpha from the restarted timer.
        mGroup.alpha = 0f;
        time = 0;
    }

}
