/*
 * Base component for one time-driven animation. It keeps a clock mTime in seconds between 0 and
 * Duration, moves it forward or backward each frame while active, and calls the virtual updateImpl
 * so a subclass can apply the value. reset and done set the clock to the start or end for a
 * direction, play starts or resumes it, and IsLoop makes it wrap instead of stopping. TweenVector3
 * and TweenFloat provide easing formulas in which time 0 yields from and 1 yields to.
 */
using UnityEngine;

public class UITween : MonoBehaviour
{
	/// <summary>
	/// Group number; a UIController step whose Param equals it plays, resets or finishes this tween
	/// together with every other tween of the same number.
	/// </summary>
	public int				TaskID;
	/// <summary>
	/// Easing choice kept for subclasses; this class itself never reads it.
	/// </summary>
	public ETweenType		TweenType;
    [Space( 10 )]
	public bool				PlayOnAwake;
    /// <summary>
    /// When set, every enable rewinds the tween to its forward start before PlayOnAwake is checked.
    /// </summary>
    public bool             ReadyOnEnable;
	public bool				IsLoop = false;

	public float			Duration = 1.0f;
    public AnimationCurve	TweenCurve = AnimationCurve.EaseInOut( 0f, 0f, 1f, 1f );

    [Space( 10 )]
    protected Transform 	mTransform;
	protected bool			mIsAvailable;
	protected bool			mIsReversed;
	/// <summary>
	/// Elapsed seconds, kept between 0 and Duration; reverse play counts it down from Duration.
	/// </summary>
	protected float			mTime;

	public bool isAvailable()
	{
		return this.mIsAvailable;
	}

	public float getTime()
	{
		return this.mTime;
	}

    void Awake()
    {
    	this.mTransform = this.transform;

        // init gives subclasses their setup hook through initImpl and then applies the starting
        // state through reset.
        this.init();
    }

    public void init()
    {
        this.initImpl();
        this.reset();
    }

    protected virtual void initImpl()
    {
    }


    /// <summary>
    /// Sets the clock to the start for the direction; only PlayOnAwake turns playing on, otherwise
    /// mIsAvailable keeps whatever value it had.
    /// </summary>
    public void reset( bool is_reversed=false )
    {
    	this.mTime = ( is_reversed ? Duration : 0.0f );
    	this.mIsReversed = is_reversed;

        if ( this.PlayOnAwake )
        {
            this.mIsAvailable = true;
        }

        this.resetImpl();
    }

    protected virtual void resetImpl()
    {
        // The default draws the new state at once instead of waiting for an active frame.
        updateImpl();
    }

    /// <summary>
    /// Jumps the clock to the end for the direction, stops, and draws that final state through
    /// doneImpl.
    /// </summary>
    public void done( bool is_reversed=false )
    {
    	this.mTime = ( is_reversed ? 0.0f : Duration );
    	this.mIsReversed = is_reversed;

        this.mIsAvailable = false;

        this.doneImpl();
    }

    protected virtual void doneImpl()
    {
        updateImpl();
    }

    void Start()
    {
        if ( PlayOnAwake )
        {
            play( false );
        }
    }

    void Update()
    {
        if ( !this.mIsAvailable )
        {
            return;
        }


        // Example with Duration 1: mTime 0.98 plus deltaTime 0.05 gives 1.03, which wraps to 0.03
        // when IsLoop is set and otherwise clamps to 1 and stops; reverse play mirrors this at 0.
        if ( this.mIsReversed )
        {
            this.mTime -= Time.deltaTime;
            if ( this.mTime <= 0 )
            {
               	if ( this.IsLoop )
               	{
                    this.mTime += Duration;
               	}
               	else
               	{
                    this.mTime = 0f;
               	    this.mIsAvailable = false;
               	}
            }
        }
        else
        {
        	this.mTime += Time.deltaTime;

            if( this.mTime > Duration )
            {
            	if ( this.IsLoop )
            	{
                	this.mTime -= Duration;
            	}
            	else
            	{
        	        this.mTime = Duration;
            	    this.mIsAvailable = false;
            	}
            }
        }

        // Also runs on the frame the tween stops, so subclasses draw the exact end value.
        this.updateImpl();
    }

    protected virtual void updateImpl()
    {
    }

    void OnEnable()
    {
        if ( ReadyOnEnable )
        {
            reset();
        }

        if ( PlayOnAwake )
        {
            play( false );
        }
    }


    void onDisable()
    {
    }




	/// <summary>
	/// Forward play keeps the current mTime and resumes from there; reverse play always restarts
	/// from Duration.
	/// </summary>
	public void play( bool is_reversed=false )
	{
        this.mIsAvailable = true;
        this.mIsReversed = is_reversed;

        if ( is_reversed )
        {
            this.mTime = Duration;
        }
    }

	public void pause()
	{
    	this.mIsAvailable = false;
	}

	public void playReverse()
	{
    	this.play( true );
	}

	public void resetAndPlay()
	{
        this.reset();
        this.play();
    }

	public void resetReversed()
	{
        this.reset( true );
    }




    public Vector3 TweenVector3( ETweenType tween_type, ref Vector3 from, ref Vector3 to, float time )
    {
        switch ( tween_type )
        {
        case ETweenType.Linear:
            {
                return Vector3.Lerp( from, to, time );
            }
        case ETweenType.Curve:
            {
                return TweenCurve.Evaluate( time ) * ( to - from ) + from;
            }
        case ETweenType.InExpo:
            {
                // 1024^(t−1) equals 2^(10(t−1)): at t = 0.5 it gives 1/32, about 3% of the way; t
                // ≤ 0 returns from exactly because the formula would still be about 0.1% off.
                return ( time <= 0.0f ) ? from : ( ( to - from ) * Mathf.Pow( 1024.0f, time - 1f ) + from );
            }
        case ETweenType.OutExpo:
            {
                // At t = 0.5 the factor is 1 − 2^−5 ≈ 0.97; t ≥ 1 returns to exactly because the
                // formula never quite reaches it.
                return ( time >= 1.0f ) ? to : ( ( to - from ) * ( -Mathf.Pow( 2.0f, -10.0f * time ) + 1.0f ) + from );
            }
        case ETweenType.InOutExpo:
            {
                if ( time <= 0.0f )
                {
                    return from;
                }
                else if ( time >= 1.0f )
                {
                    return to;
                }

                // Doubling time lets each half use the full exponential shape: the first half
                // reaches half the distance at t = 0.5 and the second half covers the rest.
                time *= 2.0f;
                if ( time < 1.0f )
                {
                    return 0.5f * ( to - from ) * Mathf.Pow( 1024.0f, time - 1f ) + from;
                }
                
                return 0.5f * ( to - from ) * ( -Mathf.Pow( 2.0f, -10.0f * ( time - 1f ) ) + 2.0f ) + from;
            }
        case ETweenType.SinCurve:
            {
                // One full sine period: the result equals from at t = 0, 0.5 and 1, reaches to at
                // 0.25 and goes the same distance past from the other way at 0.75.
                return Mathf.Sin( time * 2.0f * Mathf.PI ) * ( to - from ) + from;
            }
        case ETweenType.Random:
            {
                // Ignores time and picks a new random point inside the box between from and to on
                // each call.
                return new Vector3( Random.Range( from.x, to.x ), Random.Range( from.y, to.y ), Random.Range( from.z, to.z ) );
            }

        default:
            break;
        }

        return from;
    }


    public float TweenFloat( ETweenType tween_type, float from, float to, float time )
    {
        switch ( tween_type )
        {
        case ETweenType.Linear:
            {
                return Mathf.Lerp( from, to, time );
            }
        case ETweenType.Curve:
            {
                return TweenCurve.Evaluate( time ) * ( to - from ) + from;
            }
        case ETweenType.InExpo:
            {
                return ( time <= 0.0f ) ? from : ( ( to - from ) * Mathf.Pow( 1024.0f, time - 1f ) + from );
            }
        case ETweenType.OutExpo:
            {
                return ( time >= 1.0f ) ? to : ( ( to - from ) * ( -Mathf.Pow( 2.0f, -10.0f * time ) + 1.0f ) + from );
            }
        case ETweenType.InOutExpo:
            {
                if ( time <= 0.0f )
                {
                    return from;
                }
                else if ( time >= 1.0f )
                {
                    return to;
                }

                time *= 2.0f;
                if ( time < 1.0f )
                {
                    return 0.5f * ( to - from ) * Mathf.Pow( 1024.0f, time - 1f ) + from;
                }
                
                return 0.5f * ( to - from ) * ( -Mathf.Pow( 2.0f, -10.0f * ( time - 1f ) ) + 2.0f ) + from;
            }
        case ETweenType.SinCurve:
            {
                return Mathf.Sin( time * 2.0f * Mathf.PI ) * ( to - from ) + from;
            }
        case ETweenType.Random:
            {
                return Random.Range( from, to );
            }
        case ETweenType.Noise1F:
            {
                // Here from passes through Util.Noise1F and to acts as a multiplier, not as an end
                // point.
                from = Util.Noise1F( from );
                return from * to;
            }
        default:
            break;
        }

        return from;
    }

}
