/*
 * Each test drives the touch game from a freshly loaded stage, using Play.Stage or Program.Start,
 * then feeds touch, key and frame lines. It checks the result through scene objects, the text of
 * Program.Dump, the session data in SequenceData, or captured console output. Frame counts between
 * steps set when each check runs, so changing them moves the moment being tested. Because the
 * session lives in statics, tests that change shared settings rely on Stage resetting the score
 * and stamina.
 */
#define _DEBUG
// One test a job of the touch game, each through the host's scenes and play-script input.
// _DEBUG lets the console's Log calls in this file through, as a debug build's would be.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class StageTests
{
	[Fact]
	public void SessionLoadsTextsCharactersAndParty()
	{
		Stage( 1 );
		// The party holds five members, in this order.
		Assert.Equal( new[] { ECororinID.Ham, ECororinID.Usa, ECororinID.Ham_gold, ECororinID.Ham, ECororinID.Usa },
			Enumerable.Range( 0, 5 ).Select( i => Data.getMember( i ).id ) );
		Assert.Equal( "ウサ", CororinManager.GetCharaName( ECororinID.Usa ) );
		Assert.Equal( "ジャンプ", Messages.GetMessage( (int)CororinManager.GetData( ECororinID.Usa ).skill ) );
	}

	[Fact]
	public void MasterFadesInStageOneWithMusicAndIntroEndsInIdle()
	{
		Program.Start( "Stage" );
		Run( "frames 20" );
		var panel = Find<Image>( "MasterCanvas/LoadingPanel" );
		// After 20 frames the loading panel is still opaque. By frame 400 it has faded out, the
		// music is playing and Ham stands at rest at its start.
		Assert.Equal( 1f, panel.color.a, 2 );
		Run( "frames 380" );
		Assert.Equal( 0f, panel.color.a, 2 );
		Assert.True( Find<AudioSource>( "_Audio/BGM" ).isPlaying );
		Assert.Contains( "[Stage0001] /Ham (0.00, 0.50, 0.00) state Idle", Program.Dump() );
	}

	[Fact]
	public void ShotLaunchesLandsAndRestsUsingOneStamina()
	{
		Stage( 1 );
		int stamina = Data.getStamina();
		Shot( 18 );
		Run( "frames 30" );
		// Thirty frames after the tap the shot is still in flight. After 400 more frames Ham rests
		// more than 0.6 from its start and one stamina point has been spent.
		Assert.Equal( ECharaState.ShootWaiting, Ham.getCharaState() );
		Run( "frames 400" );
		Assert.Equal( ECharaState.Idle, Ham.getCharaState() );
		Assert.True( Ham.transform.position.magnitude > 0.6f, Ham.transform.position.ToString() );
		Assert.Equal( stamina - 1, Data.getStamina() );
	}

	[Fact]
	public void FruitAndCandyRaiseScoreAndFillFruitIcons()
	{
		Stage( 1 );
		Shot( 8 );
		Run( "frames 400" );
		int score = Data.getScore();
		// The weak 8-frame shot spends stamina: slot 3 still shows an apple while slot 4 is shrunk
		// to zero.
		Assert.Equal( "Fruit_Apple", Sprite( "UIRoot2D/Lives/Fruit03" ) );
		var icon = Find<Transform>( "UIRoot2D/Lives/Fruit04" );
		Assert.Equal( Vector3.zero, icon.localScale );
		// The full 58-frame shot collects fruit and candy, which raises the score, brings stamina
		// back to 5 and regrows the slot-4 icon.
		Shot( 58 );
		Run( "frames 150" );
		Assert.True( Data.getScore() > score );
		Assert.Equal( 5, Data.getStamina() );
		Assert.Equal( Vector3.one, icon.localScale );
	}

	[Fact]
	public void HellReturnsTheCharacterToItsLastIdlePosition()
	{
		Stage( 1 );
		// Aimed from (320, 380), the full shot carries Ham more than 10 from the origin. Within
		// 400 frames it is put back at its last rest position.
		Shot( 58, "touch 320 380" );
		Run( "frames 200" );
		Assert.True( Ham.transform.position.magnitude > 10 );
		Run( "frames 400" );
		Assert.Contains( "[Stage0001] /Ham (0.00, 0.50, 0.00) state Idle", Program.Dump() );
	}

	[Fact]
	public void LeverRaisesItsGateAndRailCarriesToItsPair()
	{
		Stage( 2 );
		// The 30-frame shot hits the lever, and 200 frames later the gate stands at height 3.
		Shot( 30 );
		Run( "frames 200" );
		Assert.Contains( "/Ground/Gate (0.00, 3.00, -4.24)", Program.Dump() );
		Shot( 58 );
		Run( "frames 400" );
		// The 58-frame shot then rides the rail. Its end point must lie more than 15.5 along the
		// 135° yaw direction.
		Vector3 along = Quaternion.Euler( 0, 135, 0 ) * Vector3.forward;
		Assert.True( Vector3.Dot( Ham.transform.position, along ) > 15.5f );
	}

	[Fact]
	public void RotateAndMoveButtonsTurnAndMoveTheCamera()
	{
		Stage( 1 );
		var cam = GameObject.Find( "CameraBase" ).transform;
		float yaw = cam.eulerAngles.y;
		// Dragging from (320, 100) to (420, 100) turns the camera base, and dragging from (560,
		// 100) moves the camera's local offset.
		Run( "touch 320 100", "frames 2", "touch 420 100", "frames 20", "release", "frames 2" );
		Assert.NotEqual( yaw, cam.eulerAngles.y, 1 );
		Vector3 offset = Camera.main.transform.localPosition;
		Run( "touch 560 100", "frames 2", "touch 600 140", "frames 20", "release", "frames 2" );
		Assert.True( Vector3.Distance( offset, Camera.main.transform.localPosition ) > 0.5f );
		cam.GetComponent<CororinCam>().setOffsetDirect( 2 );
		// setOffsetDirect(2) puts the camera at x = 2 at the default range, with no easing.
		Assert.Equal( new Vector3( 2, 0, CororinCam.cCameraDefaultRange ), Camera.main.transform.localPosition );
	}

	[Fact]
	public void ChangeMenuReplacesHamWithTheChosenCharacter()
	{
		Stage( 1 );
		var old = Ham;
		// The first tap opens the change menu and the second, at (580, 668), picks Usa. The new
		// character takes Ham's name and start position, and the old one compares equal to null
		// once destroyed.
		Run( "touch 80 100", "frames 2", "release", "frames 60", "touch 580 668", "frames 2", "release", "frames 60" );
		Assert.Equal( ECororinID.Usa, Ham.CororinID );
		Assert.Equal( new Vector3( 0, 0.5f, 0 ), Ham.transform.position );
		Assert.True( old == null );
	}

	[Fact]
	public void StarShowsStageClearThenStageTwoReplacesStageOne()
	{
		Stage( 1 );
		Shot( 58 );
		Run( "frames 400" );
		// The full shot reaches the star and the StageClear text becomes visible. Five hundred
		// frames later stage 2 is loaded and no stage 1 object remains.
		Assert.True( Find<Text>( "UIRoot2D/StageClear" ).color.a > 0.5f );
		Run( "frames 500" );
		string dump = Program.Dump();
		Assert.Contains( "[Stage0002] /Ham (0.00, 0.50, 0.00) state Idle", dump );
		Assert.DoesNotContain( "[Stage0001]", dump );
	}

	[Fact]
	public void ScoreScreenShowsTheScoreAndRetryResetsIt()
	{
		Stage( 3 );
		// Stage 3 shows the session score in quotes. Tapping (320, 368) reloads stage 1 with the
		// score reset to 0.
		Assert.Contains( "\"Your Score: " + Data.getScore() + "\"", Program.Dump() );
		Run( "touch 320 368", "frames 2", "release", "frames 200" );
		Assert.Contains( "[Stage0001] /Ham", Program.Dump() );
		Assert.Equal( 0, Data.getScore() );
	}

	[Fact]
	public void ChangeButtonHidesDuringAShotAndReturnsAfter()
	{
		Stage( 1 );
		var button = Find<Transform>( "UIRoot2D/ButtonChange" );
		Shot( 8 );
		Run( "frames 30" );
		// During the shot the change button is scaled to zero, so tapping its place does not
		// freeze Ham. It returns to full size once the shot ends.
		Assert.Equal( Vector3.zero, button.localScale );
		Run( "touch 80 100", "frames 2", "release", "frames 2" );
		Assert.NotEqual( ECharaState.Freeze, Ham.getCharaState() );
		Run( "frames 400" );
		Assert.Equal( Vector3.one, button.localScale );
	}

	[Fact]
	public void CancelDuringTheChargeReturnsToIdleAndClearsTheArrows()
	{
		Stage( 1 );
		// A tap and release starts the charge and shows the forecast arrow. The tap at (80, 220)
		// cancels back to Idle and removes the arrow.
		Run( "touch 320 800", "frames 1", "release", "frames 3" );
		Assert.Contains( "/UIRootCH/ForecastArrow", Program.Dump() );
		Run( "touch 80 220", "frames 2", "release", "frames 2" );
		Assert.Equal( ECharaState.Idle, Ham.getCharaState() );
		Assert.DoesNotContain( "/UIRootCH/ForecastArrow", Program.Dump() );
	}

	[Fact]
	public void ClearJingleStopsTheMusic()
	{
		Stage( 1 );
		Shot( 58 );
		Run( "frames 60" );
		// At frame 60 of the winning shot, the shot sound and the music both play. Once the clear
		// comes, the music stops and the clear jingle plays.
		Assert.True( Find<AudioSource>( "_Audio/Shoot0" ).isPlaying );
		Assert.True( Find<AudioSource>( "_Audio/BGM" ).isPlaying );
		Run( "frames 340" );
		Assert.False( Find<AudioSource>( "_Audio/BGM" ).isPlaying );
		Assert.True( Find<AudioSource>( "_Audio/Clear" ).isPlaying );
	}

	[Fact]
	public void DebugConsoleTogglesWithF1AndKeyFourStopsTime()
	{
		Stage( 1 );
		// Each SetLockConsole call toggles: the first shows the console and lets Log through. The
		// second makes the next frame's text empty even though "dropped" was logged.
		DebugEngine.SetLockConsole();
		Run( "frames 2" );
		var console = Find<Transform>( "_DebugEngineController/DebugConsole" ).gameObject;
		Assert.True( console.activeSelf );
		var text = console.GetComponent<Text>();
		DebugEngine.Log( "shown" );
		Run( "frames 1" );
		Assert.Equal( "shown\n", text.text );
		DebugEngine.SetLockConsole();
		DebugEngine.Log( "dropped" );
		Run( "frames 1" );
		Assert.Equal( "", text.text );
		// F1 and Alpha4 each toggle, the first hiding and showing the console and the second
		// setting the time scale to 0 and back to 1.
		Run( "key F1", "frames 2" );
		Assert.False( console.activeSelf );
		Run( "key F1", "frames 2" );
		Assert.True( console.activeSelf );
		Run( "key Alpha4", "frames 2" );
		Assert.Equal( 0f, Time.timeScale );
		Run( "key Alpha4", "frames 2" );
		Assert.Equal( 1f, Time.timeScale );

		// WARNING with a false condition returns false and writes its message to the console.
		string log = Output( () => Assert.False( DebugEngine.WARNING( false, "message id 999 is not found." ) ) );
		Assert.Contains( "message id 999 is not found.", log );
	}

	[Fact]
	public void F12SavesAPngOfTheScreen()
	{
		Stage( 1 );
		var before = Directory.GetFiles( ".", "snapshot*.png" );
		Run( "key F12", "frames 3" );
		string file = Directory.GetFiles( ".", "snapshot*.png" ).Except( before ).Single();
		byte[] png = File.ReadAllBytes( file );
		File.Delete( file );
		// The 8-byte PNG signature is followed by the IHDR chunk's length and type. Bytes 16-19
		// and 20-23 are therefore the big-endian width and height, which must match the screen.
		Assert.Equal( new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take( 4 ) );
		Assert.Equal( Screen.width, png[ 16 ] << 24 | png[ 17 ] << 16 | png[ 18 ] << 8 | png[ 19 ] );
		Assert.Equal( Screen.height, png[ 20 ] << 24 | png[ 21 ] << 16 | png[ 22 ] << 8 | png[ 23 ] );
	}

	[Fact]
	public void SceneDressingRotatesSetsQualityAndColoursCandy()
	{
		Stage( 1 );
		// Stage 1 sets quality level 2 and gives the candy one of three materials. The apple's
		// rotation changes within 10 frames.
		Assert.Equal( 2, QualitySettings.GetQualityLevel() );
		var candy = Find<Transform>( "Ground/Candy" );
		Assert.Contains( candy.GetComponent<MeshRenderer>().material.name, new[] { "CandyRed", "CandyGreen", "CandyBlue" } );
		var apple = Find<Transform>( "Ground/Apple" );
		Quaternion turn = apple.rotation;
		Run( "frames 10" );
		Assert.NotEqual( turn, apple.rotation );
	}

	[Fact]
	public void TouchInputReportsTapDragAndDoubleTap()
	{
		Stage( 1 );
		var input = Ham.GetComponent<TouchInput>();
		Run( "touch 320 250", "frames 1" );
		Assert.True( input.isTouched() );
		Run( "touch 380 250", "frames 1" );
		// Moving the touch 60 pixels right between frames gives a delta of (60, 0), and the
		// release reports a right flick.
		Assert.Equal( new Vector2( 60, 0 ), input.getDeltaPosition() );
		Run( "release", "frames 1" );
		Assert.True( input.isReleased() );
		Assert.Equal( EDirec.right, input.getFlickDirec() );
		Run( "touch 320 250", "frames 1" );
		// A touch right after the release is a double tap, but one 20 frames after a release is
		// not. The last release, after no movement, is not a flick.
		Assert.True( input.isDoubleTapped() );
		Run( "release", "frames 20", "touch 320 250", "frames 1" );
		Assert.False( input.isDoubleTapped() );
		Run( "release", "frames 1" );
		Assert.False( input.isFlicked() );
	}
}
