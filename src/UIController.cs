/*
 * Runs a list of TweenTask steps against the UITween components on this object and on every object
 * in mUIChain, matching tweens to a step by their TaskID. Update moves through the list at most
 * one step per frame, forward or backward depending on PlayReverse. Play steps start the matching
 * tweens, wait steps hold the index until a target time, a loop step rewinds, and a disable step
 * hides the object. reset and done snap every tween named by a step to its start or end state and
 * stop the run, while play resumes from the current index. UIAnimImageEX and UIButtonEX pick a
 * controller by ControllerID.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// シーケンスで値を操作する
/// </summary>
[AddComponentMenu("UITween/UIControl")]
public class UIController : MonoBehaviour
{
	/// <summary>
	/// Key that UIAnimImageEX and UIButtonEX match to choose one controller when an object carries
	/// several.
	/// </summary>
	public int	ControllerID;

	/// <summary>
	/// Extra objects whose UITween components join this controller's list in Awake, so one task
	/// sequence can drive tweens spread over several objects.
	/// </summary>
	public GameObject[]	mUIChain;
	public bool	PlayOnAwake;
	public bool	PlayReverse;

	public List<TweenTask>	TaskList = new List<TweenTask>();

    /// <summary>
    /// Length of one frame at 60 frames per second; Wait steps count frames, so a Param of 30 waits
    /// 30 × 0.016667 ≈ 0.5 seconds.
    /// </summary>
    private const float cFrameSec = 0.016667f;


	private Transform		mTransform;
    private GameObject      mEntity;
    private Text            mText;
    private Image           mImage;

    private UITween[]       AllTweenList;

	/// <summary>
	/// Index into TaskList; reverse play counts it down and can leave it at -1, forward play can
	/// leave it at TaskList.Count, and either value makes Update return at once.
	/// </summary>
	private int				mCurrentTask;
	/// <summary>
	/// Negative means no wait is pending; otherwise it holds the value the current Wait or
	/// WaitUntil step compares with Time.time.
	/// </summary>
	private float			mWaitTime = -1;
	/// <summary>
	/// Whether Update advances the sequence; reset, done and pause clear it, play sets it.
	/// </summary>
	private bool			mIsAvailable;

	public Transform getTransform()
	{
		return this.mTransform;
	}
    public Text getText()
    {
        return mText;
    }

    public Image getImage()
    {
        return mImage;
    }

	public int getCurrentTask()
	{
		return this.mCurrentTask;
	}
    public void setActive(bool b)
    {
        mEntity.SetActive(b);
    }

    void Awake()
	{
		this.mTransform = this.transform;

        this.mEntity = this.gameObject;

        mText = GetComponent<Text>();
        mImage = GetComponent<Image>();


        // The controller's own tweens come first, then those of each chained object in array
        // order.
        List<UITween> tempList = new List<UITween>();
		tempList.AddRange( GetComponents<UITween>() );

		if ( mUIChain.Length > 0 )
		{
			foreach( var entity in mUIChain )
			{
				tempList.AddRange( entity.GetComponents<UITween>() );
			}
		}

        AllTweenList = tempList.ToArray();


    }

    void Start()
    {
        // reset clears mIsAvailable, so PlayOnAwake is applied again afterwards; on the first
        // enable, OnEnable's play(false) runs before Start and would otherwise be undone here.
        reset();
        mIsAvailable = PlayOnAwake;
    }

    void Update()
    {
        if ( !mIsAvailable || mCurrentTask >= TaskList.Count || mCurrentTask < 0 )
        {
            return;
        }

        // Each case either moves mCurrentTask by one or holds it, so two play steps in a row start
        // their tweens on consecutive frames.
        TweenTaskType task_type = TaskList[mCurrentTask].TaskType;
        switch( task_type )
        {
        case TweenTaskType.NewTask:
            {
                for ( int i = 0, len = AllTweenList.Length; i < len; ++i )
                {
                    // Every tween whose TaskID equals the step's Param starts in the controller's
                    // direction; a Param that matches no tween simply moves on.
                    if ( AllTweenList[i].TaskID == TaskList[mCurrentTask].Param )
                    {
                        AllTweenList[i].play( PlayReverse );
                    }
                }

                mCurrentTask += PlayReverse ? -1 : 1;
            }
            break;
        case TweenTaskType.ReverseTask:
            {
                for ( int i = 0, len = AllTweenList.Length; i < len; ++i )
                {
                    if ( AllTweenList[i].TaskID == TaskList[mCurrentTask].Param )
                    {
                        // ReverseTask plays its tweens against the current direction: backward
                        // during a forward run and forward during a reverse run.
                        AllTweenList[i].play( !PlayReverse );
                    }
                }

                mCurrentTask += PlayReverse ? -1 : 1;
            }
            break;
        case TweenTaskType.Wait:
        case TweenTaskType.WaitUntil:
            {
                // The first frame spent on a wait step computes the target; later frames only
                // compare it with Time.time.
                if ( mWaitTime < 0.0f )
                {
                    if ( task_type == TweenTaskType.Wait )
                    {
                        mWaitTime = Time.time + (TaskList[mCurrentTask].Param * cFrameSec);
                    }
                    else
                    {
                        // WaitUntil looks at the step just before it in the direction of play, the
                        // previous index going forward and the next one going back, and takes the
                        // longest Duration among that step's tweens, counted from now.
                        mWaitTime = Time.time + calcMaximumTime( mCurrentTask + ( PlayReverse ? 1 : -1 ) );
                    }
                }
                else
                {
                    if ( mWaitTime <= Time.time )
                    {
                        mCurrentTask += ( PlayReverse ? -1 : 1 );
                        // Resetting to -1 lets the next wait step compute its own target.
                        mWaitTime = -1f;
                    }
                }

            }
            break;
        case TweenTaskType.Loop:
            {
                // Rewinds to the first step and puts every tween back at its forward start; the
                // play steps that follow start them again.
                mCurrentTask = 0;
                mWaitTime = -1;

                for ( int i = 0, len = AllTweenList.Length; i < len; ++i )
                {
                    AllTweenList[i].reset();
                }
            }
            break;
        case TweenTaskType.Disable:
            {
                // Only a forward run hides the object; in either direction mCurrentTask is not
                // moved, so the sequence remains on this step.
                if ( !PlayReverse )
                {
                    mEntity.SetActive( false );
                }
            }
            break;
        default:
            break;
        }
    }

    void OnDisable()
    {
    }

    void OnEnable()
    {
        if ( PlayOnAwake )
        {
            play( false );
        }

    }

    /// <summary>
    /// Returns the longest Duration in seconds among tweens whose TaskID equals
    /// TaskList[taskno].Param, or 0 when taskno is outside the list or nothing matches.
    /// </summary>
    private float calcMaximumTime( int taskno )
    {
        if ( taskno < 0 || taskno >= TaskList.Count )
        {
            return 0;
        }

        float cnt_frame = 0;

        for ( int i = 0, len = AllTweenList.Length; i < len; ++i )
        {
            if ( AllTweenList[i].TaskID == TaskList[taskno].Param )
            {
                if ( AllTweenList[i].Duration > cnt_frame )
                {
                    cnt_frame = AllTweenList[i].Duration;
                }
            }
        }

        return cnt_frame;
    }

    /// <summary>
    /// Moves the index to the first step for the given direction, stops the run and puts the tweens
    /// of every play step into their starting state.
    /// </summary>
    public void reset( bool is_reversed=false )
    {
        PlayReverse = is_reversed;

        mWaitTime = -1;
        mCurrentTask = PlayReverse ? ( TaskList.Count -1 ) : 0;
        mIsAvailable = false;

        // A tween named by several steps is reset more than once, so the loop order makes the step
        // reached first in play write last and win: going forward the loop runs from the end down
        // to 0, going back it runs from 0 upward.
        if ( PlayReverse )
        {
            for ( int i = 0, len = TaskList.Count; i < len; ++i )
            {
                if ( TaskList[i].TaskType == TweenTaskType.NewTask )
                {
                    // ReverseTask tweens are reset for the opposite direction so they rest at the
                    // end they will start playing from.
                    resetTweenList( TaskList[i].Param, PlayReverse );
                }
                else if ( TaskList[i].TaskType == TweenTaskType.ReverseTask )
                {
                    resetTweenList( TaskList[i].Param, !PlayReverse );
                }
            }
        }
        else
        {
            for ( int i = TaskList.Count -1; i >= 0; --i )
            {
                if ( TaskList[i].TaskType == TweenTaskType.NewTask )
                {
                    resetTweenList( TaskList[i].Param, PlayReverse );
                }
                else if ( TaskList[i].TaskType == TweenTaskType.ReverseTask )
                {
                    resetTweenList( TaskList[i].Param, !PlayReverse );
                }
            }
        }
    }

    private void resetTweenList( int taskid, bool is_reversed )
    {
        for ( int i = 0, len = AllTweenList.Length; i < len; ++i )
        {
            if ( AllTweenList[i].TaskID == taskid )
            {
                AllTweenList[i].reset( is_reversed );
            }
        }
    }

    /// <summary>
    /// Counterpart of reset: puts the index on the last step for the direction, stops, and snaps
    /// tweens to their finished state; here the loop order lets the step played last write last.
    /// </summary>
    public void done( bool is_reversed=false )
    {
        PlayReverse = is_reversed;

        mWaitTime = -1;
        mCurrentTask = PlayReverse ? 0 : ( TaskList.Count -1 );
        mIsAvailable = false;

        if ( !PlayReverse )
        {
            for ( int i = 0, len = TaskList.Count; i < len; ++i )
            {
                if ( TaskList[i].TaskType == TweenTaskType.NewTask )
                {
                    doneTweenList( TaskList[i].Param, PlayReverse );
                }
                else if ( TaskList[i].TaskType == TweenTaskType.ReverseTask )
                {
                    doneTweenList( TaskList[i].Param, !PlayReverse );
                }
            }
        }
        else
        {
            for ( int i = TaskList.Count -1; i >= 0; --i )
            {
                if ( TaskList[i].TaskType == TweenTaskType.NewTask )
                {
                    doneTweenList( TaskList[i].Param, PlayReverse );
                }
                else if ( TaskList[i].TaskType == TweenTaskType.ReverseTask )
                {
                    doneTweenList( TaskList[i].Param, !PlayReverse );
                }
            }
        }
    }

    private void doneTweenList( int taskid, bool is_reversed )
    {
        for ( int i = 0, len = AllTweenList.Length; i < len; ++i )
        {
            if ( AllTweenList[i].TaskID == taskid )
            {
                AllTweenList[i].done( is_reversed );
            }
        }
    }

	/// <summary>
	/// Resumes from mCurrentTask without touching the tweens, pulling an index of -1 back to 0 and,
	/// for reverse play, an index past the end back to the last step; a forward run that ended at
	/// TaskList.Count stays there and Update does nothing, whereas resetAndPlay starts over.
	/// </summary>
	public void play( bool is_reversed=false )
	{
        mIsAvailable = true;
        PlayReverse = is_reversed;
        mEntity.SetActive( true );

		if ( mCurrentTask < 0 )
		{
			mCurrentTask = 0;
		}

        if ( is_reversed && mCurrentTask >= TaskList.Count )
        {
            mCurrentTask = TaskList.Count -1;
        }
    }

	public void playReverse()
	{
		this.play( true );
	}


	public void resetAndPlay( bool is_reversed=false )
	{
		this.reset( is_reversed );
		this.play( is_reversed );
	}


	public void pause()
	{
		this.mIsAvailable = false;
	}

	public void setText( string buf )
	{
		if ( this.mText )
        {
            this.mText.text = buf;
	
        }
    }

    public void setImage( Sprite sprite )
    {
        if ( this.mImage )
        {
            this.mImage.sprite = sprite;
        }
    }

    /// <summary>
    /// Finds a child by path under this transform; a null sprite disables the child's Image rather
    /// than showing it empty.
    /// </summary>
    public void setChildImage( string name, Sprite sprite )
    {
        Transform t = mTransform.Find( name );
        if ( t != null )
        {
            Image im = t.GetComponent<Image>();
            if ( im != null )
            {
                im.sprite = sprite;
                im.enabled = ( sprite != null );
            }
        }
    }

	/// <summary>
	/// Forward length in seconds: Wait frames times cFrameSec plus, for each WaitUntil, the longest
	/// Duration of the step before it. Example: Wait 30, a play step, then a WaitUntil whose tweens
	/// last 1.2 s gives about 0.5 + 1.2 = 1.7 s.
	/// </summary>
	public float calcTotalTime()
	{
		float time = 0f;
		for ( int i = 0, len = TaskList.Count; i < len; ++i )
		{
			if ( TaskList[i].TaskType == TweenTaskType.Wait )
			{
				time += ( TaskList[i].Param * cFrameSec );
			}
			else if ( TaskList[i].TaskType == TweenTaskType.WaitUntil )
			{
				time += calcMaximumTime( i - 1 );
			}
		}

		return time;
	}
}
