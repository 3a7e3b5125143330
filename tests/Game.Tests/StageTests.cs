// The stage game played as the host plays it: one started session for the process, since the
// game keeps its session data in statics.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

public class StageTests
{
	static readonly object sLock = new object();
	static bool sStarted;

	static void Run( params string[] lines ) { foreach( var l in lines ) Program.Execute( l ); }

	static void Shot( int chargeFrames )
	{
		Run( "touch 320 800", "frames 5", "release", "frames " + chargeFrames, "touch 320 800", "frames 2", "release" );
	}

	[Fact]
	public void StagePlaysFromStartToScoreScreenAndRetry()
	{
		lock( sLock ) {
			Assert.False( sStarted );
			sStarted = true;
			Program.Start( "Stage" );
			Run( "frames 400" );
			string dump = Program.Dump();
			Assert.Contains( "[Stage0001] /Ham (0.00, 0.50, 0.00) state Idle", dump );
			Assert.Contains( "score 0 stamina 5", dump );
			Assert.False( string.IsNullOrEmpty( CororinManager.GetCharaName( ECororinID.Ham ) ) );

			// A full shot picks the fruit and reaches the star; Stage0002 follows the finish wait.
			Shot( 58 );
			Run( "frames 900" );
			dump = Program.Dump();
			Assert.Contains( "[Stage0002] /Ham (0.00, 0.50, 0.00) state Idle", dump );
			Assert.DoesNotContain( "[Stage0001]", dump );
			Assert.True( SequenceData.GetInstance().getScore() > 10000 );

			// A weak shot rolls into the lever, which raises the gate; then the rail and the star.
			Shot( 30 );
			Run( "frames 200" );
			Assert.Contains( "/Ground/Gate (0.00, 3.00, -4.24)", Program.Dump() );
			Shot( 58 );
			Run( "frames 400" );
			Shot( 58 );
			Run( "frames 700" );
			dump = Program.Dump();
			Assert.Contains( "[Stage0003] /ScoreCanvas/Score", dump );
			Assert.Contains( "Your Score: " + SequenceData.GetInstance().getScore(), dump );

			// Retry resets the score and loads stage 1.
			Run( "touch 320 368", "frames 2", "release", "frames 200" );
			dump = Program.Dump();
			Assert.Contains( "[Stage0001] /Ham", dump );
			Assert.Equal( 0, SequenceData.GetInstance().getScore() );
		}
	}
}
