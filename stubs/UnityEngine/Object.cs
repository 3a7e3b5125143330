// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and the
// attributes the scripts carry. No editor and no renderer; objects live in the stand-in's scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		static bool IsNull( Object o ) { return ReferenceEquals( o, null ) || o.destroyed; }
		public static implicit operator bool( Object o ) { return !IsNull( o ); }
		public static bool operator ==( Object a, Object b )
		{
			if( IsNull( a ) || IsNull( b ) ) return IsNull( a ) && IsNull( b );
			return ReferenceEquals( a, b );
		}
		public static bool operator !=( Object a, Object b ) { return !( a == b ); }
		public override bool Equals( object o ) { return o is Object other ? this == other : ( o == null && IsNull( this ) ); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Returns the bare name, unlike Unity, which appends the type in parentheses, for example
		/// "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		public static T Instantiate<T>( T original ) where T : Object { return Instantiate( original, null ); }
		public static T Instantiate<T>( T original, Transform parent ) where T : Object
		{
			GameObject source = original as GameObject ?? ( original as Component ).gameObject;
			GameObject clone = Cloner.Clone( source, parent );
			if( original is GameObject ) return clone as T;
			return clone.GetComponents<Component>()[ Array.IndexOf( source.GetComponents<Component>(), original ) ] as T;
		}

		/// <summary>Marks the object; it is removed at the end of the frame.</summary>
		public static void Destroy( Object obj ) { if( obj ) Engine.destroyQueue.Add( obj ); }

		public static void DontDestroyOnLoad( Object obj )
		{
			GameObject go = obj as GameObject ?? ( obj as Component ).gameObject;
			// An object lower in a hierarchy moves its whole root here, unlike Unity, which only
			// warns for a non-root object and leaves it in its scene.
			go.transform.root.gameObject.MoveToScene( SceneManager.dontDestroyScene );
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal Scene.Data sceneData;
		bool mActiveSelf = true;
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, whose tag setter throws for a tag
		/// that is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// No range check here, while Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this( "New Game Object" ) { }
		public GameObject( string name, params Type[] components ) : this( name, (Transform)null, typeof( Transform ) )
		{
			foreach( Type c in components ) AddComponent( c );
		}
		internal GameObject( string name, Transform parent, Type transformType )
		{
			this.name = name;
			sceneData = parent ? parent.gameObject.sceneData : SceneManager.sceneForNewObjects;
			if( !parent ) sceneData.roots.Add( this );
			var t = (Transform)Activator.CreateInstance( transformType );
			t.gameObject = this;
			components.Add( t );
			if( parent ) t.SetParent( parent, false );
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[ 0 ]; } }
		public Scene scene { get { return new Scene( sceneData ); } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return mActiveSelf && ( transform.parent == null ? true : transform.parent.gameObject.activeInHierarchy ); }
		}
		/// <summary>True when the object is in a loaded scene (not a prefab) and active.</summary>
		internal bool isLive { get { return !destroyed && sceneData.isLoaded && activeInHierarchy; } }

		public void SetActive( bool value )
		{
			if( mActiveSelf == value ) return;
			bool was = isLive;
			var affected = was ? transform.Hierarchy().Where( t => t.gameObject.isLive ).Select( t => t.gameObject ).ToList() : null;
			mActiveSelf = value;
			if( !was && isLive ) Engine.Activate( this );
			if( was && !isLive ) foreach( var go in affected ) Engine.Deactivate( go );
		}

		public Component AddComponent( Type type )
		{
			foreach( RequireComponent req in type.GetCustomAttributes( typeof( RequireComponent ), true ) )
				if( GetComponent( req.type ) == null ) AddComponent( req.type );
			if( typeof( Transform ).IsAssignableFrom( type ) ) {
				if( !type.IsInstanceOfType( transform ) ) components[ 0 ] = Transform.Replace( transform, type );
				return transform;
			}
			var c = (Component)Activator.CreateInstance( type );
			c.gameObject = this;
			components.Add( c );
			if( isLive && !SceneManager.settingUp ) Engine.Awaken( c );
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent( typeof( T ) ); }

		public Component GetComponent( Type type ) { return components.FirstOrDefault( c => type.IsInstanceOfType( c ) && !c.destroyed ); }
		public T GetComponent<T>() { return (T)(object)GetComponent( typeof( T ) ); }
		public T[] GetComponents<T>() { return components.Where( c => !c.destroyed ).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>()
		{
			foreach( var t in transform.Hierarchy() )
				if( t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found && found != null ) return found;
			return default( T );
		}

		/// <summary>The first active object of that name in the loaded scenes.</summary>
		public static GameObject Find( string name )
		{
			if( name.Contains( "/" ) ) {
				string[] parts = name.TrimStart( '/' ).Split( new[] { '/' }, 2 );
				foreach( var root in SceneManager.LiveRoots() )
					if( root.name == parts[ 0 ] && root.transform.Find( parts[ 1 ] ) is Transform t && t && t.gameObject.activeInHierarchy ) return t.gameObject;
				return null;
			}
			foreach( var root in SceneManager.LiveRoots() )
				foreach( var t in root.transform.Hierarchy() )
					if( t.name == name && t.gameObject.activeInHierarchy && !t.gameObject.destroyed ) return t.gameObject;
			return null;
		}

		internal void MoveToScene( Scene.Data target )
		{
			sceneData.roots.Remove( this );
			target.roots.Add( this );
			foreach( var t in transform.Hierarchy() ) t.gameObject.sceneData = target;
		}
		internal void SetActiveRaw( bool value ) { mActiveSelf = value; }
	}

	public class Component : Object
	{
		[NonSerialized] GameObject mGameObject;
		public GameObject gameObject { get { return mGameObject; } internal set { mGameObject = value; } }
		public Transform transform { get { return mGameObject.transform; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public Component GetComponent( Type type ) { return mGameObject.GetComponent( type ); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set {
				if( mEnabled == value ) return;
				mEnabled = value;
				if( this is MonoBehaviour mb && gameObject.isLive && mb.awoken ) Engine.Send( mb, value ? "OnEnable" : "OnDisable" );
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine( IEnumerator routine )
		{
			if( !gameObject.isLive ) {
				Debug.LogError( "Coroutine couldn't be started because the game object '" + name + "' is inactive!" );
				return null;
			}
			var co = new Coroutine( this, routine );
			coroutines.Add( co );
			co.Advance();
			return co;
		}
		public void StopCoroutine( Coroutine routine ) { if( routine != null ) routine.Stop(); }
		public void StopAllCoroutines() { foreach( var co in coroutines.ToArray() ) co.Stop(); }
	}

	// ---- coroutines ----
	public class YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds( float seconds ) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;
		public WaitUntil( Func<bool> predicate ) { mPredicate = predicate; }
		public override bool keepWaiting { get { return !mPredicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;
		public WaitWhile( Func<bool> predicate ) { mPredicate = predicate; }
		public override bool keepWaiting { get { return mPredicate(); } }
	}

	/// <summary>A running routine: a stack of enumerators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, Fixed, EndOfFrame }
		readonly MonoBehaviour mOwner;
		readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		float mResumeTime;
		Coroutine mWaitFor;
		internal Phase phase;
		internal bool finished;
		int mFrame, mFixedStep;
		bool mAdvancedAtEnd;
		internal static bool atEndOfFrame;

		internal Coroutine( MonoBehaviour owner, IEnumerator routine ) { mOwner = owner; mStack.Push( routine ); }

		internal void Stop() { finished = true; mOwner.coroutines.Remove( this ); }

		internal bool Ready( Phase now )
		{
			if( finished || phase != now ) return false;
			if( now == Phase.Update && mFrame == Time.frameCount ) return false;
			if( now == Phase.Fixed && mFixedStep == Time.fixedStepCount ) return false;
			if( now == Phase.EndOfFrame && mFrame == Time.frameCount && mAdvancedAtEnd ) return false;
			if( mWaitFor != null && !mWaitFor.finished ) return false;
			return Time.time >= mResumeTime;
		}

		/// <summary>Runs the routine to its next yield and records what that yield waits for.</summary>
		internal void Advance()
		{
			mFrame = Time.frameCount;
			mFixedStep = Time.fixedStepCount;
			mAdvancedAtEnd = atEndOfFrame;
			mResumeTime = float.NegativeInfinity;
			mWaitFor = null;
			phase = Phase.Update;
			while( mStack.Count > 0 ) {
				IEnumerator top = mStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch( Exception e ) { Debug.LogException( e ); Stop(); return; }
				if( finished ) return;
				if( !more ) { mStack.Pop(); continue; }
				object y = top.Current;
				if( y is IEnumerator nested ) { mStack.Push( nested ); continue; }
				if( y is WaitForSeconds w ) mResumeTime = Time.time + w.seconds;
				else if( y is WaitForFixedUpdate ) phase = Phase.Fixed;
				else if( y is WaitForEndOfFrame ) phase = Phase.EndOfFrame;
				else if( y is Coroutine c ) mWaitFor = c;
				else if( y is AsyncOperation op ) mStack.Push( new WaitUntil( () => op.isDone ) );
				return;
			}
			Stop();
		}
	}

	// ---- attributes ----
	[AttributeUsage( AttributeTargets.Field )] public sealed class SerializeField : Attribute { }
	[AttributeUsage( AttributeTargets.Field )] public sealed class HideInInspector : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute( float height ) { } }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu( string menuName ) { } }
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent( Type type ) { this.type = type; }
	}

	/// <summary>Copies a hierarchy the way Instantiate does: serialized fields, references remapped.</summary>
	static class Cloner
	{
		internal static GameObject Clone( GameObject source, Transform parent )
		{
			var map = new Dictionary<Object, Object>();
			GameObject clone = CopyObjects( source, parent, map );
			// A clone made under a parent keeps the source name unchanged here, unlike Unity,
			// which appends "(Clone)" whether or not a parent is given.
			if( !parent ) clone.name = source.name + "(Clone)";
			foreach( var pair in map )
				if( pair.Key is Component c && !( c is Transform ) ) CopyFields( c, (Component)pair.Value, map );
			CopyFields( source.transform, clone.transform, map );
			if( clone.isLive ) Engine.Activate( clone );
			return clone;
		}

		static GameObject CopyObjects( GameObject source, Transform parent, Dictionary<Object, Object> map )
		{
			var go = new GameObject( source.name, parent, source.transform.GetType() );
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActiveRaw( source.activeSelf );
			map[ source ] = go;
			map[ source.transform ] = go.transform;
			var t = source.transform;
			go.transform.localPosition = t.localPosition;
			go.transform.localRotation = t.localRotation;
			go.transform.localScale = t.localScale;
			foreach( var c in source.components.Skip( 1 ) ) {
				var copy = (Component)Activator.CreateInstance( c.GetType() );
				copy.gameObject = go;
				go.components.Add( copy );
				map[ c ] = copy;
			}
			for( int i = 0; i < t.childCount; i++ ) CopyObjects( t.GetChild( i ).gameObject, go.transform, map );
			return go;
		}

		static void CopyFields( Component from, Component to, Dictionary<Object, Object> map )
		{
			bool engineType = from.GetType().Assembly == typeof( Object ).Assembly;
			for( Type type = from.GetType(); type != typeof( Component ) && type != null; type = type.BaseType ) {
				bool typeIsEngine = type.Assembly == typeof( Object ).Assembly;
				foreach( var f in type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
					// UnityEvent fields are left at the new instance's initial value here, unlike
					// Unity, which serializes them and copies their persistent listeners into the
					// clone.
					if( f.IsNotSerialized || f.IsInitOnly || typeof( Delegate ).IsAssignableFrom( f.FieldType ) || typeof( Events.UnityEventBase ).IsAssignableFrom( f.FieldType ) ) continue;
					if( !typeIsEngine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null ) continue;
					if( typeIsEngine && type == typeof( Transform ) ) continue;
					f.SetValue( to, Remap( f.GetValue( from ), map ) );
				}
			}
		}

		static object Remap( object value, Dictionary<Object, Object> map )
		{
			if( value is Object o ) return map.TryGetValue( o, out var mapped ) ? mapped : o;
			if( value is Array array ) {
				var copy = (Array)array.Clone();
				for( int i = 0; i < copy.Length; i++ ) copy.SetValue( Remap( copy.GetValue( i ), map ), i );
				return copy;
			}
			if( value is IList list && value.GetType().IsGenericType ) {
				var copy = (IList)Activator.CreateInstance( value.GetType() );
				foreach( var item in list ) copy.Add( Remap( item, map ) );
				return copy;
			}
			// Any other value is shared with the source as is. Unity instead deep-copies a field
			// of a serializable class, so editing it in the clone does not touch the original.
			// Unity also leaves types it does not serialize, such as a dictionary, at their
			// initial value, while here such a field points at the source's instance.
			return value;
		}
	}
}
