// The mouse game on Stage0000, played through the host's scene and mouse play-script input.
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Every test here starts by reloading the Rabbit scene through Start, so one test's apples, lives
/// and score board do not carry into the next.
/// </summary>
public class RabbitTests
{
	/// <summary>
	/// The property looks the object up again on each use, so after a restart it finds whichever
	/// "Rabbit" object the current scene holds.
	/// </summary>
	static Rabbit Rabbit { get { return GameObject.Find( "Rabbit" ).GetComponent<Rabbit>(); } }

	static void Start()
	{
		Program.Start( "Rabbit" );
		// The scene runs 300 frames before any input is fed.
		Run( "frames 300" );
	}

	/// <summary>Aim at a screen point, release for the gauge, click to launch and wait.</summary>
	static void Launch( string aim, int frames )
	{
		// Button 0 is pressed and held for 20 frames, then released and left for 40 frames, then
		// clicked again for 2 frames. The final wait lets the launch play out.
		Run( aim, "down 0", "frames 20", "up 0", "frames 40", "down 0", "frames 2", "up 0", "frames " + frames );
	}

	static string Digits( string number )
	{
		var t = Find<Transform>( number );
		// The seven slots are read from NumD6 down to NumD0, skipping inactive ones, and the last
		// character of each sprite name is kept. For example, if only NumD2..NumD0 are active with
		// names ending 3, 0, 0, the result is "300".
		return string.Concat( Enumerable.Range( 0, 7 ).Reverse().Select( i => t.Find( "NumD" + i ) )
			.Where( d => d.gameObject.activeSelf ).Select( d => d.GetComponent<UnityEngine.UI.Image>().sprite.name.Last() ) );
	}

	[Fact]
	public void RabbitScoresApplesReachesTheStarSharesAndRestarts()
	{
		Start();
		// A 630-frame wait after the first launch is enough for the rabbit to collect three
		// apples, worth 100, 200 and 300, and come back to Idle.
		Launch( "mouse 320 800", 630 );
		Assert.Equal( ECharaState.Idle, Rabbit.getCharaState() );
		Assert.Equal( 3, Rabbit.getAppleNum() );
		Assert.Equal( 100 + 200 + 300, Rabbit.getAppleScore() );
		Launch( "mouse 320 800", 600 );
		Assert.Equal( "1900", Digits( "ScoreBoard/TotalScore" ) );
		Assert.Equal( "300", Digits( "ScoreBoard/HamScore" ) );

		string post = Output( () => Run( "mouse 320 268", "down 0", "frames 2", "up 0", "frames 40" ) );
		Assert.Contains( "りんご 3 コ　最終スコア 1900 てん", post );
		Assert.Contains( "unityroom", post );
		Assert.NotNull( GameObject.Find( "ScoreBoard" ) );

		// A click at (100, 900) closes the board and restarts, which clears the apple count.
		Run( "mouse 100 900", "down 0", "frames 2", "up 0", "frames 60" );
		Assert.Null( GameObject.Find( "ScoreBoard" ) );
		Assert.Equal( 0, Rabbit.getAppleNum() );
	}

	[Fact]
	public void GainAndTallyNumbersShowTheirDigits()
	{
		Start();
		Launch( "mouse 320 800", 0 );
		var gain = Find<Transform>( "UIRoot2D/GainScore" );
		// The loop steps one frame at a time, for at most 300 frames, until the gain number shows
		// 200. At that moment its screen height must be within 5 pixels of the rabbit's on-screen
		// position.
		for( int i = 0; i < 300 && Digits( "UIRoot2D/GainScore" ) != "200"; i++ ) Run( "frames 1" );
		float given = Camera.main.WorldToScreenPoint( Rabbit.transform.position ).y;
		Assert.InRange( gain.position.y, given - 5, given + 5 );
		Run( "frames 630" );
		Assert.Equal( "300", Digits( "UIRoot2D/GainScore" ) );
		// By 630 frames later it shows the third apple's 300 and has faded fully out.
		Assert.Equal( 0f, gain.GetComponent<CanvasGroup>().alpha );
		Launch( "mouse 320 800", 600 );
		Assert.Equal( "600", Digits( "ScoreBoard/AppleScore" ) );
		Assert.Equal( "Number_Big3", Sprite( "ScoreBoard/AppleNum/NumD0" ) );
	}

	[Fact]
	public void RightClickCancelsAndSpentLivesFloorTheBonusAtMinusFiveHundred()
	{
		Start();
		// Button 1 pressed during the charge cancels the shot, so no life is spent.
		Run( "mouse 320 800", "down 0", "frames 20", "up 0", "frames 20", "down 1", "frames 2", "up 1", "frames 5" );
		Assert.Equal( ECharaState.Idle, Rabbit.getCharaState() );
		Assert.Equal( 5, Rabbit.getLife() );
		// Each of the 11 launches aimed at (320, 480) must leave the rabbit back at its start,
		// facing level.
		for( int i = 0; i < 11; i++ ) {
			Launch( "mouse 320 480", 300 );
			Assert.Equal( new Vector3( 0, 0.5f, 0 ), Rabbit.transform.position );
			Assert.Equal( 0f, Rabbit.transform.forward.y, 3 );
		}
		Launch( "mouse 320 800", 630 );
		Launch( "mouse 320 800", 600 );
		// That makes 13 launches in all, and 5 - 13 = -8 lives.
		Assert.Equal( -8, Rabbit.getLife() );
		// The life bonus shows 500 in red digits with the minus sign active, so the negative bonus
		// stops at 500.
		Assert.Equal( "500", Digits( "ScoreBoard/HamScore" ) );
		Assert.Equal( "Number_BigRed5", Sprite( "ScoreBoard/HamScore/NumD2" ) );
		Assert.True( Find<Transform>( "ScoreBoard/HumMinus" ).gameObject.activeInHierarchy );
		Assert.Equal( "1100", Digits( "ScoreBoard/TotalScore" ) );
	}
}
