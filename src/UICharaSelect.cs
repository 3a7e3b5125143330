/*
 * Character picker screen. setup binds wrappers to named children of a CharaSelect object, invoke
 * shows it and collects the party's character IDs, and Update turns horizontal drags into a scroll
 * position mCurrentRatio counted in list entries. adjustCororinRoll places four reusable slots
 * around that position, fills them from a sliding window of the list, and refreshes the level,
 * name, jump, power and skill panels whenever the nearest entry changes. Tapping a slot without a
 * flick ends the picker and makes CororinManager switch character.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UICharaSelect : MonoBehaviour
{
    public Color[]  SkillColor = new Color[4];
    public Color[]  PowerColor = new Color[4];
    public Color[]  AngleColor = new Color[4];
    public Sprite[] Angles     = new Sprite[4];

    public Sprite EXP_ON;
    public Sprite EXP_OFF;

    private World mpWorld;
    private CororinManager mpManager;

    private SequenceData mpSequenceData;
    /// <summary>
    /// Four slots reused as a window over mCororinList; mCororins records which ID each slot
    /// currently shows, for tap handling.
    /// </summary>
    private UIAnimImageEX[] mChara = new UIAnimImageEX[4];
    private ECororinID[] mCororins = new ECororinID[4];
    private UIAnimImageEX mRoot;

    private UIAnimImageEX mLevel;
    private UIImageEX[] mEXPs = new UIImageEX[10];
    private UIAnimImageEX mName;

    private UIAnimImageEX mParams;
    private UIImageEX[] mGuages = new UIImageEX[5];
    private UnityEngine.UI.Image mJump;
    private UnityEngine.UI.Image mJumpType;
    private UnityEngine.UI.Text mPowerText;
    private UIImageEX mSkill;
    private GameObject[] mStar = new GameObject[3];

    private bool mIsActive;
    private float mCurrentRatio;
    /// <summary>
    /// Scroll velocity in pixels per frame before Update divides it by input.getSWHalf().
    /// </summary>
    private float mRatioAccel;
    private List<ECororinID> mCororinList = new List<ECororinID>();
    /// <summary>
    /// The party slot of each mCororinList entry.
    /// </summary>
    private List<int> mMemberSlots = new List<int>();

    /// <summary>
    /// Starts at -1 so the first roll always loads the panels and plays animation 2.
    /// </summary>
    private int mLastSelected = -1;

    public bool isActive() { return mIsActive; }

    public void setup( World world, Transform ui2d )
    {
        mpWorld = world;
        mpManager = mpWorld.getCororinManager();
        mpSequenceData = SequenceData.GetInstance();

        mRoot = new UIAnimImageEX( ui2d, "CharaSelect" );
        for ( int i = 0; i < 4; ++i )
        {
            // Slots are named Chara00 to Chara03; each child "Cororin" receives its sprite in
            // adjustCororinRoll.
            mChara[i] = new UIAnimImageEX( mRoot.getTransform(), string.Format( "Chara0{0}", i ) );
            mChara[i].setupChild( "Cororin" );
        }

        // LEVEL
        mLevel      = new UIAnimImageEX( mRoot.getTransform(), "Level" );
        for ( int i = 0; i < 10; ++i )
        {
            mEXPs[i] = new UIImageEX( mLevel.getTransform(), string.Format( "EXP0{0}", i ) );
        }

        // NAME
        mName       = new UIAnimImageEX( mRoot.getTransform(), "Name" );

        // PARAMS
        Transform t;
        mParams     = new UIAnimImageEX( mRoot.getTransform(), "Params" );
        mJump       = mParams.getTransform().GetComponentSafe<UnityEngine.UI.Image>( "Jump" );
        mJumpType   = mParams.getTransform().GetComponentSafe<UnityEngine.UI.Image>( "Jump/JumpType" );
        t           = mParams.getTransform().Find( "Power" );
        for ( int i = 0; i < 5; ++i )
        {
            mGuages[i] = new UIImageEX( t, string.Format( "Guage0{0}", i ) );
        }
        mPowerText  = t.GetComponentSafe<UnityEngine.UI.Text>( "PowerText" );
        mSkill      = new UIImageEX( t, "Skill" );
        for ( int i = 0; i < 3; ++i )
        {
            mStar[i] = mSkill.getTransform().Find(  string.Format( "Star0{0}", i ) ).gameObject;
        }

        mIsActive = false;
        // The picker starts hidden and inactive until invoke.
        mRoot.setActive( false );
    }

    public void setupText()
    {
        mPowerText.text = Messages.GetMessage( (int)MessageID.S0_POWER );
    }

    public void invoke()
    {
        mIsActive = true;
        mRoot.setActive( true );
        StartCoroutine( playRootAnimation() );

        mCororinList.Clear();
        mMemberSlots.Clear();
        // Reads party slots 0 to 4 and skips empty ones, so the list keeps slot order without
        // gaps.
        for ( int i = 0; i < SequenceData.cMaxMembers; ++i )
        {
            if ( mpSequenceData.getMember( i ) != null )
            {
                mCororinList.Add( mpSequenceData.getMember( i ).id );
                mMemberSlots.Add( i );
            }
        }
    }

    private IEnumerator playRootAnimation()
    {
        // UIをいったん戻す
        for ( int i = 0; i < 4; ++i )
        {
            // Slot animations are rewound first, and the root animation starts on the following
            // frame.
            mChara[i].resetAnimation( 0 );
        }
        yield return null;

        mRoot.playAnimation( 0, false );
    }

    /// <summary>
    /// Maps a scroll position to four slots. Example with six entries (max_index 5) and roll_ratio
    /// 2.4: start = 1, select_index = 2, local offset 1.4, so the slots sit at x = −364, −104, 156
    /// and 416 and show entries 1 to 4, with entry 2 nearest the centre.
    /// </summary>
    public void adjustCororinRoll( float roll_ratio, int max_index )
    {
        // First list entry shown by slot 0, clamped so the four-slot window stays inside the list.
        int start = Mathf.Clamp( Mathf.FloorToInt( roll_ratio ) - 1, 0, max_index - 3 );
        int select_index = Mathf.RoundToInt( roll_ratio );
        // Converts the global position into an offset within the window: near the end it is
        // shifted by the window's last start, otherwise only the fraction plus one is kept.
        // Example with max_index 5: 4.6 becomes 2.6, placing slot 3 with entry 5 at x = 104.
        if ( roll_ratio >= max_index - 1 )
        {
            roll_ratio -= ( max_index - 3 );
        }
        else if ( roll_ratio > 1.0f )
        {
            roll_ratio = ( roll_ratio % 1.0f ) + 1.0f;
        }

        for ( int i = 0; i < 4; ++i )
        {
            mChara[i].setPosX( ( -roll_ratio + i ) * 260.0f );
            // Scale follows distance from the centre through Util.ConvertRatio, with 1.0 and 0.7
            // as the scales and 0 to 260 as the distance range.
            mChara[i].setScale( Util.ConvertRatio( 1.0f, 0.7f, Mathf.Abs( mChara[i].getPos().x ), 0f, 260.0f ) );

            // Requires at least four entries so start + i stays inside the list.
            mCororins[i] = mCororinList[start + i];
            mChara[i].child.setSprite( mpManager.getCororinSprite( mCororins[i] ) );
        }

        // Panels and the switching animation update only when the rounded position changes; moving
        // to a lower index plays animation 1, otherwise 2.
        if ( select_index != mLastSelected )
        {
            setCharaData( mpSequenceData.getMember( mMemberSlots[select_index] ) );

            // 座標違いのアニメーションを流すことで切り替わっている感を演出
            mRoot.playAnimation( select_index < mLastSelected ? 1 : 2, false );
            mLastSelected = select_index;
        }
    }

    void Update()
    {
        if ( !mIsActive )
        {
            return;
        }

        TouchInput input = mpWorld.getCororin().getInput();
        if ( input.isPressing() )
        {
            // While the finger is down, velocity follows the finger's horizontal movement with the
            // sign reversed, so dragging left scrolls toward later entries.
            mRatioAccel = -input.getDeltaPosition().x;
        }
        else
        {
            if ( input.isReleased() && !input.isFlicked() )
            {
                // 選択したら決定
                for ( int i = 0; i < 4; ++i )
                {
                    // A release that is not a flick selects a slot hit near its original position,
                    // within a size from input.getScreenRatio(145).
                    if ( Util.HitTest( mChara[i].getOriginPos(), input.getScreenRatio( 145.0f ), input.getTouchPosition() ) )
                    {
                        mChara[i].playAnimation( 0 );
                        finishCharaSelect( mCororins[i] );
                        return;
                    }
                }
            }

            // 補完
            if ( Mathf.Abs( mRatioAccel ) < 0.5f )
            {
                // Below 0.5 the glide stops and the position eases toward the nearest whole entry
                // at a rate of 2 × deltaTime per frame; otherwise the velocity decays by 10% per
                // frame.
                mRatioAccel = 0f;
                mCurrentRatio = Mathf.Lerp( mCurrentRatio, Mathf.Round( mCurrentRatio ), 2f * Time.deltaTime );
            }
            else
            {
                mRatioAccel *= 0.9f;
            }
        }

        mCurrentRatio += mRatioAccel / input.getSWHalf();
        // Keeps the position between the first and last entry.
        mCurrentRatio = Mathf.Clamp( mCurrentRatio, 0f, ( mCororinList.Count ) - 1 );

        adjustCororinRoll( mCurrentRatio, mCororinList.Count - 1 );
    }

    private void finishCharaSelect( ECororinID new_cororin )
    {
        // Clearing mIsActive stops Update at once, before the new character is applied and root
        // animation 0 plays backward.
        mIsActive = false;

        mpManager.changeCororin( new_cororin );
        mRoot.playReverseAnimation( 0 );
    }

    public void setCharaData( CororinData data )
    {
        if ( data == null )
        {
            return;
        }

        setLevel( data.level, data.exp );
        setName( data.id );
        setJump( data.angle );
        setPower( data.power );
        setSkill( data.skill, data.skill_level );
    }

    private void setSkill( ESkillID skill, int skill_level )
    {
        mSkill.setColor( SkillColor[(int)CororinManager.GetSkillType( skill )] );
        mSkill.setSubText( Messages.GetMessage( (int)skill  ) );
        for ( int i = 0; i < 3; ++i )
        {
            // Shows as many of the three stars as skill_level, so 0 shows none and 3 or more shows
            // all.
            mStar[i].SetActive( ( i < skill_level ) );
        }
    }

    private void setPower( int power )
    {
        // Whole fives select the colour tier. Example power 7: offset 0 and power % 5 = 2, so
        // gauges 0–1 use PowerColor[1] and 2–4 use PowerColor[0]; power 12 shifts both colours up
        // by one. With the default four colours, powers 0 to 20 stay inside the array.
        int offset = power / 5 - 1;
        for ( int i = 0; i < 5; ++i )
        {
            bool b = ( i < power );
            mGuages[i].setActive( b );
            if ( b )
            {
                mGuages[i].setColor( PowerColor[( i < power % 5 ? 1 : 0 ) + offset] );
            }
        }
    }

    private void setJump( ECororinAngle angle )
    {
        mJump.color = AngleColor[(int)angle];
        mJumpType.sprite = Angles[(int)angle];
    }

    private void setName( ECororinID id )
    {
        mName.setSubText( CororinManager.GetCharaName( id ) );
    }

    private void setLevel( int level, int exp )
    {
        mLevel.setSubText( string.Format( "{0:D2}", level ) );

        // Each full 1000 exp lights one of ten pips, so exp 3500 lights three, and 10000 or more
        // lights all ten.
        int lit_pips = exp / 1000;

        for ( int i = 0; i < 10; ++i )
        {
               mEXPs[i].setSprite( ( i < lit_pips) ? EXP_ON : EXP_OFF );
        }

    }
}
