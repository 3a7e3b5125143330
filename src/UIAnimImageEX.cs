/*
 * UIImageEX wrapper that also gathers the UIController components on its transform and lets
 * callers play, reset, reverse or finish one of them by ControllerID; a request for an ID with no
 * matching controller does nothing.
 */
using UnityEngine;

public class UIAnimImageEX : UIImageEX
{
    private UIController[] mControllers = new UIController[0];

    public UIAnimImageEX( Transform _t ) : base( _t )
    {}
    public UIAnimImageEX( Transform _parent, string addr ) : base( _parent, addr )
    { }

    protected override void setup()
    {
        base.setup();

        // Controllers are collected only when base.setup has produced a transform; otherwise the
        // list stays empty.
        if ( getTransform() )
        {
            mControllers = getTransform().GetComponents<UIController>();
        }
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

    public void doneAnimation( int controller_id, bool is_reversed = false )
    {
        UIController controller = getController( controller_id );
        if ( controller != null )
        {
            controller.done( is_reversed );
        }
    }

    /// <summary>
    /// Linear search that returns the first controller with the ID, so with duplicate IDs on one
    /// object the later ones cannot be reached.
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
