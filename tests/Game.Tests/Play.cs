// Runs the game as the host does: the host's scenes, the engine stand-in's frame loop and input fed
// through play-script lines. The game keeps its session in statics, so every test shares the one
// process session; tests run one at a time.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

static class Play
{
	public static void Run( params string[] lines ) { foreach( var l in lines ) Program.Execute( l ); }

	/// <summary>A touch above the character, then a tap after the given number of charge frames.</summary>
	public static void Shot( int chargeFrames, string aim = "touch 320 800" )
	{
		Run( "touch 320 800", "frames 2", aim, "frames 3", "release", "frames " + chargeFrames, "touch 320 800", "frames 2", "release" );
	}

	/// <summary>
	/// Loads "Master" afresh, which loads stage 1, with the score and stamina reset as Retry does;
	/// other stages through the game's own loader.
	/// </summary>
	public static void Stage( int stage )
	{
		SequenceData.GetInstance().resetScore();
		Program.Start( "Stage" );
		Run( "frames 400" );
		if( stage != 1 ) {
			GameObject.Find( "MasterCanvas" ).GetComponent<SequenceLoader>().enterNextStage( stage );
			Run( "frames 400" );
		}
	}

	public static Cororin Ham { get { return GameObject.Find( "Ham" ).GetComponent<Cororin>(); } }
	public static SequenceData Data { get { return SequenceData.GetInstance(); } }
	public static T Find<T>( string path ) where T : Component
	{
		var root = GameObject.Find( path.Split( '/' )[ 0 ] ).transform;
		var t = path.Contains( '/' ) ? root.Find( path.Substring( path.IndexOf( '/' ) + 1 ) ) : root;
		return t.GetComponent<T>();
	}
	public static string Sprite( string path ) { return Find<Image>( path ).sprite.name; }

	/// <summary>What the game writes to the console (its logs, the tweet stand-in's post) while the action runs.</summary>
	public static string Output( System.Action action )
	{
		var log = new System.IO.StringWriter();
		var stdout = System.Console.Out;
		System.Console.SetOut( log );
		try { action(); }
		finally { System.Console.SetOut( stdout ); }
		return log.ToString();
	}
}
