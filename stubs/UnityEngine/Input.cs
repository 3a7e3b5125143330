// Stand-in for the Unity engine: Input (touches, mouse, keys) and SceneManager. There is no touch
// screen, mouse or keyboard; the host feeds them through the stand-in members Touch/Release,
// MoveMouse, SetMouseButton and PressKeys, and each takes effect at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None, Escape, Return, Space, P, Alpha4, Alpha5, Alpha6,
		F1, F12, LeftControl, RightControl, SysReq, Print, ScrollLock
	}

	public static class Input
	{
		// Queued events: a touch down or move (true) or a lift (false); a button press or release.
		static readonly Queue<(bool down, Vector2 pos)> sTouchEvents = new Queue<(bool, Vector2)>();
		static readonly Queue<(int button, bool down)> sMouseEvents = new Queue<(int, bool)>();
		static readonly HashSet<KeyCode> sPendingKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> sKeys = new HashSet<KeyCode>();
		static readonly bool[] sHeld = new bool[ 3 ], sDown = new bool[ 3 ], sUp = new bool[ 3 ];
		static Touch sTouch;
		static bool sFingerDown;

		public static int touchCount { get; private set; }
		/// <summary>
		/// This stub holds at most one touch, and its fingerId stays 0, unlike Unity, which reports
		/// every finger on the screen, each with its own id.
		/// </summary>
		public static Touch[] touches { get { return touchCount > 0 ? new[] { sTouch } : new Touch[ 0 ]; } }
		public static Touch GetTouch( int index ) { return touches[ index ]; }
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton( int button ) { return sHeld[ button ]; }
		public static bool GetMouseButtonDown( int button ) { return sDown[ button ]; }
		public static bool GetMouseButtonUp( int button ) { return sUp[ button ]; }
		public static bool GetKey( KeyCode key ) { return sKeys.Contains( key ); }
		/// <summary>
		/// Gives the same answer as GetKey, so a key passed to PressKeys on two frames in a row
		/// reads as newly pressed on both, unlike Unity, where GetKeyDown is true only in the frame
		/// the key goes down.
		/// </summary>
		public static bool GetKeyDown( KeyCode key ) { return sKeys.Contains( key ); }

		// ---- fed by the host ----
		public static void Touch( Vector2 position ) { sTouchEvents.Enqueue( ( true, position ) ); }
		public static void Release() { sTouchEvents.Enqueue( ( false, Vector2.zero ) ); }
		public static void MoveMouse( Vector2 position ) { mousePosition = position; }
		public static void SetMouseButton( int button, bool down ) { sMouseEvents.Enqueue( ( button, down ) ); }
		/// <summary>Keys held down together for the next frame only.</summary>
		public static void PressKeys( params KeyCode[] keys ) { sPendingKeys.UnionWith( keys ); }

		internal static void BeginFrame()
		{
			sKeys = new HashSet<KeyCode>( sPendingKeys );
			sPendingKeys.Clear();

			Array.Clear( sDown, 0, 3 );
			Array.Clear( sUp, 0, 3 );
			var changed = new HashSet<int>();
			while( sMouseEvents.Count > 0 && !changed.Contains( sMouseEvents.Peek().button ) ) {
				var e = sMouseEvents.Dequeue();
				if( sHeld[ e.button ] == e.down ) continue;
				changed.Add( e.button );
				sHeld[ e.button ] = e.down;
				( e.down ? sDown : sUp )[ e.button ] = true;
			}

			if( sTouch.phase == TouchPhase.Ended ) touchCount = 0;
			Vector2 last = sTouch.position;
			TouchPhase? phase = null;
			while( sTouchEvents.Count > 0 && phase == null ) {
				var e = sTouchEvents.Peek();
				if( e.down ) {
					if( !sFingerDown ) { sFingerDown = true; phase = TouchPhase.Began; }
					sTouch.position = e.pos;
				}
				else if( sFingerDown ) { sFingerDown = false; phase = TouchPhase.Ended; }
				sTouchEvents.Dequeue();
			}
			if( phase == null && sFingerDown ) phase = sTouch.position != last ? TouchPhase.Moved : TouchPhase.Stationary;
			if( phase != null ) { sTouch.phase = phase.Value; touchCount = 1; }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal sealed class Data
		{
			public string name;
			public bool isLoaded;
			public readonly List<GameObject> roots = new List<GameObject>();
		}
		internal readonly Data data;
		internal Scene( Data data ) { this.data = data; }
		public string name { get { return data?.name; } }
		public bool isLoaded { get { return data != null && data.isLoaded; } }
		public GameObject[] GetRootGameObjects() { return data.roots.Where( g => !g.destroyed ).ToArray(); }
	}

	/// <summary>
	/// Scenes are set up by code: the host registers each scene's set-up under its name. A load or
	/// unload takes effect at the start of the next frame; its AsyncOperation is done from then on.
	/// </summary>
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> sSetups = new Dictionary<string, Action>();
		static readonly List<(string name, LoadSceneMode mode, bool unload, AsyncOperation op)> sPending = new List<(string, LoadSceneMode, bool, AsyncOperation)>();
		internal static readonly List<Scene.Data> loaded = new List<Scene.Data>();
		internal static readonly Scene.Data dontDestroyScene = new Scene.Data { name = "DontDestroyOnLoad", isLoaded = true };
		static readonly Scene.Data sPrefabs = new Scene.Data { name = "Prefabs" };
		static Scene.Data sActive, sSettingUp;
		internal static bool settingUp;

		internal static Scene.Data sceneForNewObjects { get { return sSettingUp ?? sActive ?? dontDestroyScene; } }

		public static void Register( string name, Action setup ) { sSetups[ name ] = setup; }

		/// <summary>Builds an object kept out of every scene, for Instantiate to copy.</summary>
		public static GameObject MakePrefab( Func<GameObject> build )
		{
			var previous = sSettingUp;
			sSettingUp = sPrefabs;
			try { return build(); }
			finally { sSettingUp = previous; }
		}

		public static Scene GetActiveScene() { return new Scene( sActive ); }
		/// <summary>Stand-in member: the scene that DontDestroyOnLoad objects move to.</summary>
		public static Scene dontDestroyOnLoadScene { get { return new Scene( dontDestroyScene ); } }
		public static Scene[] GetLoadedScenes() { return loaded.Select( d => new Scene( d ) ).ToArray(); }

		public static void LoadScene( string name, LoadSceneMode mode = LoadSceneMode.Single ) { LoadSceneAsync( name, mode ); }
		public static AsyncOperation LoadSceneAsync( string name, LoadSceneMode mode )
		{
			var op = new AsyncOperation();
			sPending.Add( ( name, mode, false, op ) );
			return op;
		}
		public static AsyncOperation UnloadSceneAsync( string name )
		{
			var op = new AsyncOperation();
			sPending.Add( ( name, LoadSceneMode.Additive, true, op ) );
			return op;
		}

		internal static IEnumerable<GameObject> LiveRoots()
		{
			return loaded.Concat( new[] { dontDestroyScene } ).SelectMany( d => d.roots.ToArray() ).Where( g => !g.destroyed );
		}

		internal static void ProcessPending()
		{
			var pending = sPending.ToArray();
			sPending.Clear();
			foreach( var p in pending ) {
				if( p.unload ) {
					var data = loaded.FirstOrDefault( d => d.name == p.name );
					// Unloading the only loaded scene goes ahead here and leaves sActive null,
					// while Unity refuses to unload the last loaded scene.
					if( data != null ) Unload( data );
				}
				else {
					if( p.mode == LoadSceneMode.Single ) foreach( var d in loaded.ToArray() ) Unload( d );
					Setup( p.name, p.mode == LoadSceneMode.Single );
				}
				p.op.isDone = true;
			}
		}

		static void Unload( Scene.Data data )
		{
			foreach( var root in data.roots.ToArray() ) Engine.DestroyNow( root );
			data.isLoaded = false;
			loaded.Remove( data );
			if( sActive == data ) sActive = loaded.FirstOrDefault();
		}

		static void Setup( string name, bool makeActive )
		{
			var data = new Scene.Data { name = name };
			if( !sSetups.TryGetValue( name, out var setup ) ) {
				Debug.LogError( "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings" );
				return;
			}
			settingUp = true;
			sSettingUp = data;
			try { setup(); }
			finally { settingUp = false; sSettingUp = null; }
			data.isLoaded = true;
			loaded.Add( data );
			if( makeActive || sActive == null ) sActive = data;
			foreach( var root in data.roots.ToArray() ) if( root.isLive ) Engine.Activate( root );
		}
	}
}
