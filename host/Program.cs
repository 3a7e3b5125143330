// The host plays the engine's part: it registers the scenes, loads the first one and runs the frame
// loop with the input of a play script (a file, or standard input), printing what a player would see.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Returns 2 after printing the usage when the first argument is missing or names neither game,
	/// before any scene is registered; otherwise it starts the game, runs every script line in
	/// order until ReadLine returns null at the end of input, and returns 0.
	/// </summary>
	public static int Main( string[] args )
	{
		if( args.Length < 1 || ( args[ 0 ] != "Stage" && args[ 0 ] != "Rabbit" ) ) {
			Console.Error.WriteLine( "usage: Host Stage|Rabbit [play-script]" );
			return 2;
		}
		Start( args[ 0 ] );
		// With a second argument the script is read from that file, else from standard input;
		// either reader is disposed when the loop ends.
		using( TextReader script = args.Length > 1 ? File.OpenText( args[ 1 ] ) : Console.In ) {
			for( string line; ( line = script.ReadLine() ) != null; ) Execute( line );
		}
		return 0;
	}

	/// <summary>Registers the scenes and loads the game's first scene, which appears at the next frame.</summary>
	public static void Start( string game )
	{
		Scenes.Register();
		// "Rabbit" starts at Stage0000, the mouse game; "Stage" starts at Master.
		SceneManager.LoadScene( game == "Rabbit" ? "Stage0000" : "Master", LoadSceneMode.Single );
	}

	/// <summary>Runs one play-script line.</summary>
	public static void Execute( string line )
	{
		// Text from the first '#' on is dropped, then words are split on spaces and tabs with
		// empties removed, so "touch 320 568 # centre" gives touch, 320 and 568, and a blank or
		// comment-only line does nothing.
		string[] w = line.Split( '#' )[ 0 ].Split( new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
		if( w.Length == 0 ) return;
		// Arguments are read with the invariant culture, so 0.5 always takes a dot; commands that
		// need an integer truncate the value, so "frames 2.9" runs two frames.
		Func<int, float> num = i => float.Parse( w[ i ], CultureInfo.InvariantCulture );
		switch( w[ 0 ] ) {
			case "frames": Engine.Run( (int)num( 1 ) ); break;
			case "touch": Input.Touch( new Vector2( num( 1 ), num( 2 ) ) ); break;
			case "release": Input.Release(); break;
			case "mouse": Input.MoveMouse( new Vector2( num( 1 ), num( 2 ) ) ); break;
			case "down": Input.SetMouseButton( (int)num( 1 ), true ); break;
			case "up": Input.SetMouseButton( (int)num( 1 ), false ); break;
			// Key names are joined by '+' and matched to KeyCode ignoring case, and all of them
			// are pressed together in one call.
			case "key": Input.PressKeys( w[ 1 ].Split( '+' ).Select( k => (KeyCode)Enum.Parse( typeof( KeyCode ), k, true ) ).ToArray() ); break;
			case "dump": Console.Write( Dump() ); break;
			default: Console.Error.WriteLine( "unknown command: " + line ); break;
		}
	}

	/// <summary>Each active object of the loaded scenes: scene, path, position and what it shows.</summary>
	public static string Dump()
	{
		var sb = new StringBuilder( "--- frame " + Time.frameCount + ", time " + Time.time.ToString( "F2", CultureInfo.InvariantCulture ) + "\n" );
		// The DontDestroyOnLoad scene is appended, so objects kept across scene loads are listed
		// too.
		foreach( var scene in SceneManager.GetLoadedScenes().Append( SceneManager.dontDestroyOnLoadScene ) )
			foreach( var root in scene.GetRootGameObjects() ) Dump( sb, scene.name, root.transform, "" );
		return sb.ToString();
	}

	static void Dump( StringBuilder sb, string scene, Transform t, string parentPath )
	{
		// An object whose own active flag is off is skipped, and so are all its children, which
		// are never visited.
		if( !t.gameObject.activeSelf ) return;
		// Paths join names with slashes from the root, so child Score of root ScoreCanvas prints
		// as /ScoreCanvas/Score.
		string path = parentPath + "/" + t.name;
		Vector3 p = t.position;
		sb.AppendFormat( CultureInfo.InvariantCulture, "[{0}] {1} ({2:F2}, {3:F2}, {4:F2})", scene, path, p.x, p.y, p.z );
		if( t.localScale != Vector3.one ) sb.AppendFormat( CultureInfo.InvariantCulture, " scale ({0:F2}, {1:F2}, {2:F2})", t.localScale.x, t.localScale.y, t.localScale.z );
		// Each of these parts appears only when the object has that component; the image part also
		// needs the Image to be enabled.
		if( t.GetComponent<Text>() is Text text && text ) sb.AppendFormat( " text \"{0}\" {1}", text.text.Replace( "\n", "\\n" ), text.color );
		if( t.GetComponent<Image>() is Image image && image && image.enabled )
			sb.AppendFormat( CultureInfo.InvariantCulture, " image {0} fill {1:F2} {2}", image.sprite ? image.sprite.name : "none", image.fillAmount, image.color );
		if( t.GetComponent<Cororin>() is Cororin c && c ) sb.Append( " state " + c.getCharaState() );
		if( t.GetComponent<Rabbit>() is Rabbit r && r ) sb.Append( " state " + r.getCharaState() + " apples " + r.getAppleNum() + " score " + r.getAppleScore() + " life " + r.getLife() );
		if( t.GetComponent<SequenceData>() is SequenceData d && d ) sb.Append( " score " + d.getScore() + " stamina " + d.getStamina() );
		sb.Append( '\n' );
		for( int i = 0; i < t.childCount; i++ ) Dump( sb, scene, t.GetChild( i ), path );
	}
}
