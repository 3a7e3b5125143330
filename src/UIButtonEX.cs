/*
 * Button with its own hit area. Its raycast filter accepts pointers only inside a circle or
 * rectangle around the transform's position plus cCenterOffset, with sizes given for a 640×1136
 * layout and rescaled to the real screen in Start. Pressing enlarges the button by 10% until
 * release, and a click raises a flag that lasts until LateUpdate. Animations run through the
 * UIController components on the same object, chosen by ControllerID.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonEX : Button, ICanvasRaycastFilter
{
    /// <summary>
    /// Circle uses cRadius as the radius; Rect uses cRadius as the width and cRadius × cRatio as
    /// the height.
    /// </summary>
    public EUIButtonType cButtonType;

    public Vector3 cCenterOffset = new Vector3( 0, 0, 0 );
    public float cRadius = 10;
    public float cRatio = 1;
    private const int cScreenWBase = 640;
    private const int cScreenHBase = 1136;
    private float mScreenRatio = 1;
    private GameObject mGameObject;
    private RectTransform mTransform;

    private bool		mIsPressed;
    private bool		mIsTouched;

    // AnimImageと同じteeen情報を使い回す前提
    private UIController[] mControllers;

    public Transform getTransform()
    {
        return mTransform;
    }

    public bool isPressed() { return mIsPressed; }
    public bool isTouched() { return mIsTouched; }

    public void setActive( bool b )
    {
        mGameObject.SetActive( b );
    }

    public void setPos( Vector3 pos )
    {
        mTransform.localPosition = pos;
    }

    public void setPosX( float val )
    {
        mTransform.setX( val );
    }
    
    public void setPosY( float val )
    {
        mTransform.setY( val );
    }

    public void setPosZ( float val )
    {
        mTransform.setZ( val );
    }

    public void setRot( float r )
    {
        mTransform.localRotation = Quaternion.Euler( 0, 0, r );
    }

    // Use this for initialization
    protected override void Awake()
    {
        mGameObject = gameObject;
        mTransform = GetComponent<RectTransform>(); 

        this.onClick.AddListener( TaskOnClick );

        mControllers = GetComponents<UIController>();
    }

    protected override void Start()
    {
        // Example: on a 1280×2272 screen both ratios are 0.5, so a radius of 10 becomes 20; taking
        // the larger ratio lets the axis on which the screen is smallest relative to the base
        // decide.
        mScreenRatio = Mathf.Max( (float)cScreenWBase / Screen.width, cScreenHBase / (float)Screen.height );
        cCenterOffset /= mScreenRatio;
        cRadius /= mScreenRatio;
    }

    private void LateUpdate()
    {
        // Cleared after all Update calls, so only code that runs after the click in that same
        // frame sees isTouched return true.
        mIsTouched = false;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color32( 0, 255, 0, 160 ); // some transparency

        if ( EUIButtonType.Circle == cButtonType )
        {
            // Drawn at the current values, which remain unscaled until Start has run.
            Gizmos.DrawWireSphere( base.transform.position + cCenterOffset, cRadius );
        }
        else if ( EUIButtonType.Rect == cButtonType )
        {
            Gizmos.DrawWireCube( base.transform.position + cCenterOffset, new Vector3( cRadius, cRadius * cRatio, 1 ) );
        }
    }

    /// <summary>
    /// sp is the pointer's screen point and is compared directly with the transform's world
    /// position plus offset; returning false means this button is not hit by that event.
    /// </summary>
    public bool IsRaycastLocationValid( Vector2 sp, Camera eventCamera )
    {
        if ( EUIButtonType.Circle == cButtonType )
        {
            return Vector2.Distance( sp, base.transform.position + cCenterOffset ) < cRadius;
        }
        else
        {
            return Util.GetRect( base.transform.position + cCenterOffset, new Vector2( cRadius, cRadius * cRatio ) ).Contains( sp );
        }
    }

    public override void OnPointerDown( PointerEventData eventData )
    {
        // Enlarges by 10% while held; OnPointerUp restores the normal scale.
        this.mTransform.localScale = new Vector3( 1.1f, 1.1f, 1.1f );

        mIsPressed = true;
    }

    public override void OnPointerUp( PointerEventData eventData )
    {
        this.mTransform.localScale = Vector3.one;

        mIsPressed = false;
    }

    public void TaskOnClick()
    {
        mIsTouched = true;
    }

    public void playAnimation( int controller_id, bool is_reversed = false )
    {
        UIController controller = getController( controller_id );
        if ( controller != null )
        {
            controller.resetAndPlay( is_reversed );
        }
    }

    public void resetAnimation( int controller_id )
    {
        UIController controller = getController( controller_id );
        if ( controller != null )
        {
            controller.reset();
        }
    }

    public void playReverseAnimation( int controller_id )
    {
        UIController controller = getController( controller_id );
        if ( controller != null )
        {
            controller.playReverse();
        }
    }

    /// <summary>
    /// Returns the first controller with the ID, or null so the animation calls above do nothing.
    /// </summary>
    private UIController getController( int controller_id )
    {
        for ( int i = 0, num = mControllers.Length; i < num; ++i )
        {
            if ( mControllers[i].ControllerID == controller_id )
            {
                return mControllers[i];
            }
        }

        return null;
    }

}
