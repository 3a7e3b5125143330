// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world space).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] Transform mParent;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return mParent; } set { SetParent( value ); } }
		public Transform root { get { return mParent ? mParent.root : this; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild( int index ) { return children[ index ]; }

		public Vector3 position
		{
			get { return mParent ? mParent.TransformPoint( localPosition ) : localPosition; }
			set { localPosition = mParent ? mParent.InverseTransformPoint( value ) : value; }
		}
		public Quaternion rotation
		{
			get { return mParent ? mParent.rotation * localRotation : localRotation; }
			set { localRotation = mParent ? Quaternion.Inverse( mParent.rotation ) * value : value; }
		}
		public Vector3 lossyScale { get { return mParent ? Vector3.Scale( mParent.lossyScale, localScale ) : localScale; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler( value ); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler( value ); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint( Vector3 p )
		{
			Vector3 inParent = localPosition + localRotation * Vector3.Scale( localScale, p );
			return mParent ? mParent.TransformPoint( inParent ) : inParent;
		}
		public Vector3 InverseTransformPoint( Vector3 p )
		{
			Vector3 inParent = mParent ? mParent.InverseTransformPoint( p ) : p;
			Vector3 v = Quaternion.Inverse( localRotation ) * ( inParent - localPosition );
			return new Vector3( Div( v.x, localScale.x ), Div( v.y, localScale.y ), Div( v.z, localScale.z ) );
		}
		static float Div( float a, float b ) { return b == 0 ? 0 : a / b; }
		public Vector3 TransformDirection( Vector3 d ) { return rotation * d; }
		public Vector3 InverseTransformDirection( Vector3 d ) { return Quaternion.Inverse( rotation ) * d; }

		/// <summary>Turns about an axis given in local space.</summary>
		public void Rotate( Vector3 axis, float angle ) { localRotation = localRotation * Quaternion.AngleAxis( angle, axis ); }
		public void SetPositionAndRotation( Vector3 p, Quaternion r ) { position = p; rotation = r; }

		public void SetParent( Transform newParent ) { SetParent( newParent, true ); }
		public void SetParent( Transform newParent, bool worldPositionStays )
		{
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			if( mParent ) mParent.children.Remove( this ); else gameObject.sceneData.roots.Remove( this.gameObject );
			mParent = newParent;
			if( newParent ) {
				newParent.children.Add( this );
				foreach( var t in Hierarchy() ) t.gameObject.sceneData = newParent.gameObject.sceneData;
			}
			else gameObject.sceneData.roots.Add( gameObject );
			if( worldPositionStays ) {
				position = p;
				rotation = r;
				Vector3 ps = newParent ? newParent.lossyScale : Vector3.one;
				localScale = new Vector3( Div( s.x, ps.x ), Div( s.y, ps.y ), Div( s.z, ps.z ) );
			}
		}

		/// <summary>A child by name, or by a "a/b" path of names; inactive children included.</summary>
		public Transform Find( string path )
		{
			Transform t = this;
			foreach( string part in path.Split( '/' ) ) {
				t = t.children.Find( c => c.name == part && !c.gameObject.destroyed );
				if( t == null ) return null;
			}
			return t;
		}

		/// <summary>This transform and every descendant, depth first.</summary>
		internal IEnumerable<Transform> Hierarchy()
		{
			yield return this;
			foreach( var child in children.ToArray() )
				foreach( var t in child.Hierarchy() ) yield return t;
		}

		internal static Transform Replace( Transform old, Type type )
		{
			var t = (Transform)Activator.CreateInstance( type );
			t.gameObject = old.gameObject;
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			t.mParent = old.mParent;
			if( old.mParent ) old.mParent.children[ old.mParent.children.IndexOf( old ) ] = t;
			foreach( var c in old.children ) { c.mParent = t; t.children.Add( c ); }
			return t;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2( 0.5f, 0.5f );
		public Vector2 anchorMax = new Vector2( 0.5f, 0.5f );
		public Vector2 pivot = new Vector2( 0.5f, 0.5f );
		public Vector2 sizeDelta = new Vector2( 100, 100 );

		/// <summary>
		/// Unity sizes a root Canvas's rectangle to the screen. Here a parent that is not a
		/// RectTransform counts as an empty rectangle at the origin, so the anchors add nothing to
		/// size or position.
		/// </summary>
		Rect parentRect { get { return parent is RectTransform p ? p.rect : new Rect( 0, 0, 0, 0 ); } }
		public Rect rect
		{
			get {
				Rect pr = parentRect;
				Vector2 size = sizeDelta + Vector2.Scale( pr.size, anchorMax - anchorMin );
				return new Rect( -Vector2.Scale( pivot, size ), size );
			}
		}
		Vector2 anchorReference
		{
			get {
				Rect pr = parentRect;
				Vector2 anchor = new Vector2( Mathf.Lerp( anchorMin.x, anchorMax.x, pivot.x ), Mathf.Lerp( anchorMin.y, anchorMax.y, pivot.y ) );
				return pr.min + Vector2.Scale( pr.size, anchor );
			}
		}
		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - anchorReference; }
			set { Vector2 p = value + anchorReference; localPosition = new Vector3( p.x, p.y, localPosition.z ); }
		}

		/// <summary>Whether a screen point lies inside this rectangle, as placed and scaled in the world; one scaled to 0 holds none.</summary>
		internal bool Contains( Vector2 screenPoint )
		{
			Vector3 local = InverseTransformPoint( screenPoint );
			return lossyScale.x != 0 && lossyScale.y != 0 && rect.Contains( local );
		}
	}
}
