// The rules the jobs rest on: data tables, input limits, session counters, the UI step timing,
// shot power, and the curve and colour helpers.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

public class RuleTests
{
	[Fact]
	public void TouchInputFlickNeedsMoreThanTwentyPixelsAndDoubleTapUnderAFifthOfASecond()
	{
		Stage( 1 );
		var input = Ham.GetComponent<TouchInput>();
		// A 20-pixel move between touch and release does not count as a flick, but a 21-pixel move
		// (250 to 229) does. A lower y gives the down direction.
		Run( "touch 320 250", "frames 1", "touch 320 270", "frames 1", "release", "frames 1" );
		Assert.False( input.isFlicked() );
		Run( "frames 20", "touch 320 250", "frames 1", "touch 320 229", "frames 1", "release", "frames 1" );
		Assert.True( input.isFlicked() );
		Assert.Equal( EDirec.down, input.getFlickDirec() );
		// A touch 7 frames after the flick's release counts as a double tap; one 12 frames after a
		// release does not.
		Run( "frames 7", "touch 320 250", "frames 1" );
		Assert.True( input.isDoubleTapped() );
		Run( "release", "frames 12", "touch 320 250", "frames 1" );
		Assert.False( input.isDoubleTapped() );
		Run( "release", "frames 2" );
	}

	[Fact]
	public void MessagesTurnEscapesIntoNewlineAndCommaWarnOfUnknownIdsAndWrapAtTheWidth()
	{
		Stage( 1 );
		Assert.Equal( "つよさ\n(ショット,ジャンプ)", Messages.GetMessage( 10 ) );
		Assert.Equal( "ハム", Messages.GetReplacedMessage( 101, "x" ) );
		// An unknown id returns an empty string from both lookups and writes a warning, which
		// Output captures from the console.
		string log = Output( () => {
			Assert.Equal( "", Messages.GetMessage( 999 ) );
			Assert.Equal( "", Messages.GetReplacedMessage( 999, "x" ) );
		} );
		Assert.Contains( "[UIMessages] message id 999 is not found.", log );
		// Seven characters wrapped at a width of 3 take 3 + 3 + 1, which is 3 lines.
		Assert.Equal( 3, Util.CountLines( "abcdefg", 3 ) );
	}

	[Fact]
	public void CharaDataMapsEachColumnAndSkillsFallIntoTheirGroups()
	{
		Stage( 1 );
		var usa = CororinManager.GetData( ECororinID.Usa );
		// The tuple compares every column of the Usa row at once.
		Assert.Equal( (EFamilyID.Rabbit, ECororinSize.Medium, ECororinAngle.High, 8, 2, ESkillID.Jump, 8 ),
			( usa.family, usa.size, usa.angle, usa.power_base, usa.bonus_base, usa.skill, usa.power ) );
		Assert.Equal( ESkillType.Shoot, CororinManager.GetSkillType( ESkillID.Dash ) );
		Assert.Equal( ESkillType.Braking, CororinManager.GetSkillType( ESkillID.Glide ) );
		Assert.Equal( ESkillType.Rolling, CororinManager.GetSkillType( ESkillID.Icewalk ) );
		Assert.Equal( ESkillType.Passive, CororinManager.GetSkillType( ESkillID.Clairvoyance ) );
		// Invalid, which belongs to no group, falls to Passive.
		Assert.Equal( ESkillType.Passive, CororinManager.GetSkillType( ESkillID.Invalid ) );
	}

	[Fact]
	public void StaminaKeepsItsFruitsInOrderAndResetScoreRefills()
	{
		Stage( 1 );
		Data.addScore( 50 );
		Shot( 18 );
		Run( "frames 400" );
		// The shot spends one of the 5 stamina points, so slot 4 is emptied to Invalid.
		Assert.Equal( 4, Data.getStamina() );
		Assert.Equal( EFruitType.Invalid, Data.getStaminaFruits( 4 ) );
		Data.addStamina( EFruitType.Banana );
		Assert.Equal( EFruitType.Banana, Data.getStaminaFruits( 4 ) );
		// resetScore clears the score and refills all 5 slots with apples.
		Data.resetScore();
		Assert.Equal( 0, Data.getScore() );
		Assert.Equal( 5, Data.getStamina() );
		Assert.All( Data.getStaminaFruitsArray(), f => Assert.Equal( EFruitType.Apple, f ) );
	}

	[Fact]
	public void ControllerWaitStepsCountFromWhenTheyStartLateInTheGameAndInReverse()
	{
		Stage( 2 );
		var gate = Find<UIController>( "Ground/Gate" );
		// Played in reverse, the gate is at task -1 after 3 frames.
		gate.resetAndPlay( true );
		Run( "frames 3" );
		Assert.Equal( -1, gate.getCurrentTask() );
		// An image animation whose child path is not found is expected to play without throwing.
		new UIAnimImageEX( gate.transform, "Missing" ).playAnimation( 0 );

		gate.resetAndPlay();
		Run( "frames 3" );
		// Played forward, it is on task 1 after 3 frames and on task 2 after 40 more.
		Assert.Equal( 1, gate.getCurrentTask() );
		Run( "frames 40" );
		Assert.Equal( 2, gate.getCurrentTask() );

		// With task 1 replaced by a 30 wait, the switch to task 2 comes between frames 20 and 40
		// after the restart. The wait is counted from when the task begins, not from the start of
		// play.
		gate.TaskList[ 1 ] = new TweenTask { TaskType = TweenTaskType.Wait, Param = 30 };
		gate.resetAndPlay();
		Run( "frames 20" );
		Assert.Equal( 1, gate.getCurrentTask() );
		Run( "frames 20" );
		Assert.Equal( 2, gate.getCurrentTask() );
	}

	[Fact]
	public void RectButtonHitAreaKeepsItsShapeOnALargerScreen()
	{
		Stage( 1 );
		// The screen is doubled from 640×1136. The finally block restores it because later tests
		// share the one session.
		Screen.width = 1280;
		Screen.height = 2272;
		try {
			var button = new GameObject( "Wide", typeof( RectTransform ), typeof( UIButtonEX ) ).GetComponent<UIButtonEX>();
			button.cButtonType = EUIButtonType.Rect;
			button.cRadius = 100;
			button.cRatio = 0.5f;
			Run( "frames 1" );
			// With radius 100 and ratio 0.5, (90, 40) hits and (0, 60) misses, a shape of about
			// 100 by 50 that the larger screen leaves unscaled.
			Assert.True( button.IsRaycastLocationValid( new Vector2( 90, 40 ), null ) );
			Assert.False( button.IsRaycastLocationValid( new Vector2( 0, 60 ), null ) );
		}
		finally {
			Screen.width = 640;
			Screen.height = 1136;
		}
	}

	[Fact]
	public void ShotPowerComesFromThePowerTableAndTheAngle()
	{
		Stage( 1 );
		// Ham's power is cPushPower scaled by the two factors, compared to 3 decimals.
		Assert.Equal( Cororin.cPushPower * 1.218f * 0.86f, Ham.getPower(), 3 );
	}

	[Fact]
	public void EaseCurvesRunFromSourceToDestination()
	{
		// Every public static Ease method with three parameters is taken as (source, destination,
		// t). At t = 0 it must give 2 and at t = 1 it must give 5.
		foreach( var curve in typeof( Ease ).GetMethods( BindingFlags.Public | BindingFlags.Static ).Where( m => m.GetParameters().Length == 3 ) ) {
			Assert.Equal( 2f, (float)curve.Invoke( null, new object[] { 2f, 5f, 0f } ), 3 );
			Assert.Equal( 5f, (float)curve.Invoke( null, new object[] { 2f, 5f, 1f } ), 3 );
		}
	}

	[Fact]
	public void HsvColoursFollowTheHueSectors()
	{
		var expected = new[] { ( 1f, .5f, 0f ), ( .5f, 1f, 0f ), ( 0f, 1f, .5f ), ( 0f, .5f, 1f ), ( .5f, 0f, 1f ), ( 1f, 0f, .5f ) };
		for( int i = 0; i < 6; i++ ) {
			// Each hue is taken at the middle of its sixth of the circle, at full saturation and
			// value. Channels are rounded to 3 places before comparing.
			Color c = new ColorHSV( ( i + 0.5f ) / 6, 1, 1 ).GetColor();
			Assert.Equal( expected[ i ], ( (float)Math.Round( c.r, 3 ), (float)Math.Round( c.g, 3 ), (float)Math.Round( c.b, 3 ) ) );
		}
		// Zero saturation gives a grey whose three channels all equal the value, 0.4.
		Assert.Equal( new Color( .4f, .4f, .4f ), new ColorHSV( 0.3f, 0, .4f ).GetColor() );
	}
}
