// Stand-in for the Unity engine: the frame loop (Awake, OnEnable, Start, FixedUpdate with the physics
// step, Update, coroutines, LateUpdate, end of frame, destruction), Time, Screen, Random, Resources,
// Debug and QualitySettings. Engine.Step is the stand-in member through which the host runs a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<MonoBehaviour> sStartQueue = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Runs one frame of 1/60 s with the input the host has fed.</summary>
		public static void Step()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			SceneManager.ProcessPending();
			EventSystems.EventSystem.Process();
			RunStarts();
			while( Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f ) {
				Time.BeginFixedStep();
				ForEachBehaviour( mb => Send( mb, "FixedUpdate" ) );
				Physics.Step( Time.fixedDeltaTime );
				ResumeCoroutines( Coroutine.Phase.Fixed );
				Time.EndFixedStep();
			}
			RunStarts();
			ForEachBehaviour( mb => Send( mb, "Update" ) );
			ResumeCoroutines( Coroutine.Phase.Update );
			ForEachBehaviour( mb => Send( mb, "LateUpdate" ) );
			Coroutine.atEndOfFrame = true;
			ResumeCoroutines( Coroutine.Phase.EndOfFrame );
			Coroutine.atEndOfFrame = false;
			ProcessDestroyed();
		}

		public static void Run( int frames ) { for( int i = 0; i < frames; i++ ) Step(); }

		/// <summary>Every live behaviour in hierarchy order.</summary>
		internal static List<MonoBehaviour> LiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach( var root in SceneManager.LiveRoots() )
				foreach( var t in root.transform.Hierarchy() )
					if( t.gameObject.isLive ) list.AddRange( t.gameObject.GetComponents<MonoBehaviour>() );
			return list;
		}

		static void ForEachBehaviour( Action<MonoBehaviour> call )
		{
			foreach( var mb in LiveBehaviours() )
				if( mb.enabled && mb.awoken && mb.started && mb.gameObject.isLive && !mb.destroyed ) call( mb );
		}

		static void RunStarts()
		{
			while( sStartQueue.Count > 0 ) {
				var pending = sStartQueue.ToArray();
				sStartQueue.Clear();
				foreach( var mb in pending ) {
					if( mb.destroyed || mb.started ) continue;
					if( !mb.enabled || !mb.gameObject.isLive ) { sStartQueue.Add( mb ); continue; }
					mb.started = true;
					Send( mb, "Start" );
				}
				if( pending.All( mb => !mb.started ) ) break;
			}
		}

		static void ResumeCoroutines( Coroutine.Phase phase )
		{
			foreach( var mb in LiveBehaviours() )
				foreach( var co in mb.coroutines.ToArray() )
					if( mb.gameObject.isLive && co.Ready( phase ) ) co.Advance();
		}

		internal static void Awaken( Component c )
		{
			if( !( c is MonoBehaviour mb ) || mb.awoken ) return;
			mb.awoken = true;
			Send( mb, "Awake" );
			if( mb.enabled && mb.gameObject.isLive ) Send( mb, "OnEnable" );
			sStartQueue.Add( mb );
		}

		/// <summary>An object became live: Awake what has not woken, OnEnable the rest; the hierarchy is
		/// walked in reverse (children before their parent, later siblings first), so a parent's Start
		/// sees its children's set-up done.</summary>
		internal static void Activate( GameObject go )
		{
			foreach( var t in go.transform.Hierarchy().Reverse() ) {
				if( !t.gameObject.isLive ) continue;
				foreach( var mb in t.gameObject.GetComponents<MonoBehaviour>() ) {
					if( !mb.awoken ) Awaken( mb );
					else if( mb.enabled ) Send( mb, "OnEnable" );
				}
			}
		}

		internal static void Deactivate( GameObject go )
		{
			foreach( var mb in go.GetComponents<MonoBehaviour>() ) {
				mb.StopAllCoroutines();
				if( mb.awoken && mb.enabled ) Send( mb, "OnDisable" );
			}
		}

		static void ProcessDestroyed()
		{
			var queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach( var obj in queue ) DestroyNow( obj );
		}

		internal static void DestroyNow( Object obj )
		{
			if( obj.destroyed ) return;
			if( obj is GameObject go ) {
				foreach( var t in go.transform.Hierarchy().Reverse() ) {
					if( t.gameObject.isLive ) Deactivate( t.gameObject );
					foreach( var mb in t.gameObject.GetComponents<MonoBehaviour>() ) if( mb.awoken ) Send( mb, "OnDestroy" );
					foreach( var c in t.gameObject.components ) c.destroyed = true;
					t.gameObject.destroyed = true;
				}
				if( go.transform.parent ) go.transform.parent.children.Remove( go.transform );
				else go.sceneData.roots.Remove( go );
			}
			else if( obj is Component c ) {
				if( c is MonoBehaviour mb ) {
					mb.StopAllCoroutines();
					if( mb.awoken && mb.enabled && mb.gameObject.isLive ) Send( mb, "OnDisable" );
					if( mb.awoken ) Send( mb, "OnDestroy" );
				}
				c.destroyed = true;
				c.gameObject.components.Remove( c );
			}
			else obj.destroyed = true;
		}

		/// <summary>Calls a script message by name, as the engine does; an exception is logged.</summary>
		internal static void Send( MonoBehaviour mb, string message, object arg = null )
		{
			var key = ( mb.GetType(), message );
			if( !sMethods.TryGetValue( key, out var method ) ) {
				for( Type t = mb.GetType(); t != null && method == null; t = t.BaseType )
					method = t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly )
						.FirstOrDefault( m => m.Name == message && m.GetParameters().Length <= 1 );
				sMethods[ key ] = method;
			}
			if( method == null ) return;
			try { method.Invoke( mb, method.GetParameters().Length == 0 ? null : new[] { arg } ); }
			catch( TargetInvocationException e ) { Debug.LogException( e.InnerException ); }
		}
	}

	public static class Time
	{
		static float sTime, sDeltaTime, sUnscaled, sFixedTime;
		static bool sInFixed;
		internal static int fixedStepCount;
		public static float timeScale = 1.0f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		public static float time { get { return sInFixed ? sFixedTime : sTime; } }
		public static float deltaTime { get { return sInFixed ? fixedDeltaTime : sDeltaTime; } }
		public static float fixedTime { get { return sFixedTime; } }
		public static float realtimeSinceStartup { get { return sUnscaled; } }

		internal static void BeginFrame()
		{
			frameCount++;
			// Each frame lasts exactly timeScale / 60 s, and realtimeSinceStartup grows by exactly
			// 1/60 per frame, unlike Unity, where both follow the real clock.
			sDeltaTime = timeScale / 60.0f;
			sUnscaled += 1.0f / 60.0f;
			sTime += sDeltaTime;
		}
		internal static void BeginFixedStep() { sFixedTime += fixedDeltaTime; fixedStepCount++; sInFixed = true; }
		internal static void EndFixedStep() { sInFixed = false; }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public static class Random
	{
		static System.Random sRandom = new System.Random();
		public static void InitState( int seed ) { sRandom = new System.Random( seed ); }
		public static float value { get { return (float)sRandom.NextDouble(); } }
		public static float Range( float min, float max ) { return min + ( max - min ) * value; }
		public static int Range( int min, int max ) { return min < max ? sRandom.Next( min, max ) : min; }
		public static Quaternion rotation
		{
			get { return Quaternion.Euler( Range( 0f, 360f ), Range( 0f, 360f ), Range( 0f, 360f ) ); }
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset( string text ) { this.text = text; }
	}

	public class Font : Object
	{
		public Font( string name ) { this.name = name; }
	}

	public static class Resources
	{
		/// <summary>The file of that name, any extension, from Resources/ beside the running program.</summary>
		public static Object Load( string path )
		{
			string dir = Path.Combine( AppContext.BaseDirectory, "Resources" );
			// Any matching file comes back as a TextAsset of its text, unlike Unity, which returns
			// the imported asset of its own type.
			string file = Directory.Exists( dir ) ? Directory.GetFiles( dir, path + ".*" ).FirstOrDefault() : null;
			return file == null ? null : new TextAsset( File.ReadAllText( file ) ) { name = path };
		}
		/// <summary>
		/// This is always a new Font named by the path, whatever type is asked for, unlike Unity,
		/// which returns the built-in asset of that type.
		/// </summary>
		public static Object GetBuiltinResource( Type type, string path ) { return new Font( path ); }
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here; in Unity it is true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log( object message ) { Console.WriteLine( message ); }
		public static void LogWarning( object message ) { Console.WriteLine( "Warning: " + message ); }
		public static void LogError( object message ) { Console.WriteLine( "Error: " + message ); }
		public static void LogException( Exception e ) { Console.WriteLine( "Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split( '\n' ).FirstOrDefault()?.Trim() ); }
		/// <summary>Lines show in the editor's scene view only; there is none.</summary>
		public static void DrawLine( Vector3 start, Vector3 end, Color color ) { }
		/// <summary>
		/// Does nothing here; in Unity it pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public static class QualitySettings
	{
		static int sLevel;
		/// <summary>
		/// The level is only stored for GetQualityLevel, unlike Unity, where setting it switches
		/// the rendering settings.
		/// </summary>
		public static void SetQualityLevel( int index ) { sLevel = index; }
		public static int GetQualityLevel() { return sLevel; }
	}
}
