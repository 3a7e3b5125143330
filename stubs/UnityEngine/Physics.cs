// Stand-in for the Unity engine's physics and camera: a small fixed step (gravity, integration,
// spheres pushed out of solid boxes and spheres with a little rolling friction), collision and
// trigger messages, ray and line casts, and the camera's screen mapping. Not a rebuilt physics engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
		public float maxAngularVelocity = 7;

		/// <summary>
		/// Velocity changes at once, even on a kinematic body, whereas Unity ignores forces on
		/// kinematic bodies and applies forces during the physics step.
		/// </summary>
		public void AddForce( Vector3 force, ForceMode mode = ForceMode.Force ) { velocity += Change( force, mode ); }
		/// <summary>
		/// Torque is divided by mass as a force would be, with no inertia tensor as Unity uses.
		/// </summary>
		public void AddTorque( Vector3 torque, ForceMode mode = ForceMode.Force )
		{
			angularVelocity += Change( torque, mode );
			if( angularVelocity.magnitude > maxAngularVelocity ) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
		}
		Vector3 Change( Vector3 v, ForceMode mode )
		{
			switch( mode ) {
				case ForceMode.Force: return v * ( Time.fixedDeltaTime / mass );
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				case ForceMode.Impulse: return v / mass;
				default: return v;
			}
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public Rigidbody attachedRigidbody
		{
			get {
				for( Transform t = transform; t; t = t.parent ) { var rb = t.GetComponent<Rigidbody>(); if( rb ) return rb; }
				return null;
			}
		}
		/// <summary>Distance along the ray to this collider, or false when it is missed.</summary>
		internal abstract bool Cast( Ray ray, float maxDistance, out float distance, out Vector3 normal );
		/// <summary>The push that takes a sphere out of this collider, or false when they do not touch.</summary>
		internal abstract bool Separate( Vector3 centre, float radius, out Vector3 normal, out float depth );
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		Vector3 Half()
		{
			Vector3 s = Vector3.Scale( size, transform.lossyScale ) * 0.5f;
			return new Vector3( Mathf.Abs( s.x ), Mathf.Abs( s.y ), Mathf.Abs( s.z ) );
		}
		Vector3 ToLocal( Vector3 p ) { return Quaternion.Inverse( transform.rotation ) * ( p - transform.TransformPoint( center ) ); }

		internal override bool Cast( Ray ray, float maxDistance, out float distance, out Vector3 normal )
		{
			Vector3 o = ToLocal( ray.origin ), d = Quaternion.Inverse( transform.rotation ) * ray.direction, h = Half();
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			distance = 0; normal = Vector3.zero;
			for( int i = 0; i < 3; i++ ) {
				if( Mathf.Abs( d[ i ] ) < 1e-8f ) { if( Mathf.Abs( o[ i ] ) > h[ i ] ) return false; continue; }
				float t1 = ( -h[ i ] - o[ i ] ) / d[ i ], t2 = ( h[ i ] - o[ i ] ) / d[ i ];
				if( t1 > t2 ) { float s = t1; t1 = t2; t2 = s; }
				if( t1 > near ) { near = t1; axis = i; }
				far = Mathf.Min( far, t2 );
			}
			if( near > far || far < 0 || near > maxDistance ) return false;
			// A ray that starts inside the box hits it at distance 0, unlike Unity, whose raycasts
			// do not detect colliders that contain their origin.
			distance = Mathf.Max( near, 0 );
			Vector3 n = Vector3.zero;
			n[ axis ] = d[ axis ] > 0 ? -1 : 1;
			normal = transform.rotation * n;
			return true;
		}

		internal override bool Separate( Vector3 centre, float radius, out Vector3 normal, out float depth )
		{
			Vector3 p = ToLocal( centre ), h = Half(), q = p;
			for( int i = 0; i < 3; i++ ) q[ i ] = Mathf.Clamp( p[ i ], -h[ i ], h[ i ] );
			Vector3 n = p - q;
			if( n.sqrMagnitude > 0 ) {
				float dist = n.magnitude;
				normal = transform.rotation * ( n / dist );
				depth = radius - dist;
				return depth > 0;
			}
			int axis = 0;
			for( int i = 1; i < 3; i++ ) if( h[ i ] - Mathf.Abs( p[ i ] ) < h[ axis ] - Mathf.Abs( p[ axis ] ) ) axis = i;
			n = Vector3.zero;
			n[ axis ] = p[ axis ] < 0 ? -1 : 1;
			normal = transform.rotation * n;
			depth = radius + h[ axis ] - Mathf.Abs( p[ axis ] );
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCentre() { return transform.TransformPoint( center ); }
		internal float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Mathf.Max( Mathf.Abs( s.x ), Mathf.Max( Mathf.Abs( s.y ), Mathf.Abs( s.z ) ) );
		}

		internal override bool Cast( Ray ray, float maxDistance, out float distance, out Vector3 normal )
		{
			Vector3 m = ray.origin - WorldCentre();
			float r = WorldRadius(), b = Vector3.Dot( m, ray.direction ), c = m.sqrMagnitude - r * r, disc = b * b - c;
			distance = 0; normal = Vector3.zero;
			if( disc < 0 || ( c > 0 && b > 0 ) ) return false;
			// As with boxes, a ray starting inside the sphere hits at distance 0, which Unity's
			// raycasts do not report.
			distance = Mathf.Max( -b - Mathf.Sqrt( disc ), 0 );
			if( distance > maxDistance ) return false;
			normal = ( ray.GetPoint( distance ) - WorldCentre() ).normalized;
			return true;
		}

		internal override bool Separate( Vector3 centre, float radius, out Vector3 normal, out float depth )
		{
			Vector3 n = centre - WorldCentre();
			float dist = n.magnitude;
			normal = dist > 0 ? n / dist : Vector3.up;
			depth = radius + WorldRadius() - dist;
			return depth > 0;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		Vector3 mDirection;
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }
		public Ray( Vector3 origin, Vector3 direction ) { this.origin = origin; mDirection = direction.normalized; }
		public Vector3 GetPoint( float distance ) { return origin + mDirection * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3( 0, -9.81f, 0 );
		/// <summary>Speed a ball rolling on ground loses each second.</summary>
		const float cRollingFriction = 1.0f;
		const float cAngularDamping = 0.05f;
		const float cSkin = 0.01f;

		// Touching pairs of the last step: ( the body's collider, the other collider ).
		static HashSet<(Collider, Collider)> sContacts = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> sTriggers = new HashSet<(Collider, Collider)>();

		static List<T> Live<T>() where T : Component
		{
			var list = new List<T>();
			foreach( var root in SceneManager.LiveRoots() )
				foreach( var t in root.transform.Hierarchy() )
					if( t.gameObject.isLive ) list.AddRange( t.gameObject.GetComponents<T>() );
			return list;
		}

		/// <summary>
		/// The default mask here takes every layer, while Unity's default leaves out the Ignore
		/// Raycast layer.
		/// </summary>
		public static bool Raycast( Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~0 )
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach( var c in Live<Collider>() ) {
				if( !c.enabled || ( layerMask & ( 1 << c.gameObject.layer ) ) == 0 ) continue;
				if( c.Cast( ray, maxDistance, out float d, out Vector3 n ) && d < hitInfo.distance )
					hitInfo = new RaycastHit { point = ray.GetPoint( d ), normal = n, distance = d, collider = c };
			}
			return hitInfo.collider != null;
		}

		public static bool Linecast( Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = ~0 )
		{
			return Raycast( new Ray( start, end - start ), out hitInfo, ( end - start ).magnitude, layerMask );
		}

		internal static void Step( float dt )
		{
			var colliders = Live<Collider>().Where( c => c.enabled ).ToList();
			var contacts = new HashSet<(Collider, Collider)>();
			var triggers = new HashSet<(Collider, Collider)>();
			var collisions = new List<(Collider, Collider, Vector3, Vector3, Vector3)>();
			foreach( var rb in Live<Rigidbody>() ) {
				Transform t = rb.transform;
				if( !rb.isKinematic ) {
					if( rb.useGravity ) rb.velocity += gravity * dt;
					t.position += rb.velocity * dt;
					float w = rb.angularVelocity.magnitude;
					if( w > 0 ) t.rotation = Quaternion.AngleAxis( w * dt * Mathf.Rad2Deg, rb.angularVelocity / w ) * t.rotation;
				}
				// Only a body's sphere colliders are moved out of other colliders or raise
				// triggers, and its box colliders take part only as the other collider of some
				// sphere, while Unity resolves every pair of shapes.
				foreach( var own in colliders.Where( c => c.attachedRigidbody == rb ).OfType<SphereCollider>() ) {
					foreach( var other in colliders ) {
						if( other.attachedRigidbody == rb ) continue;
						Vector3 centre = own.WorldCentre();
						float r = own.WorldRadius();
						if( own.isTrigger || other.isTrigger ) {
							if( other.Separate( centre, r, out _, out _ ) ) triggers.Add( ( own, other ) );
							continue;
						}
						if( !other.Separate( centre, r + cSkin, out Vector3 n, out float depth ) ) continue;
						contacts.Add( ( own, other ) );
						Vector3 before = rb.velocity;
						if( !rb.isKinematic ) {
							if( depth > cSkin ) t.position += n * ( depth - cSkin );
							float into = Vector3.Dot( rb.velocity, n );
							if( into < 0 ) rb.velocity -= n * into;
							if( n.y > 0.5f ) {
								Vector3 along = rb.velocity - n * Vector3.Dot( rb.velocity, n );
								float speed = along.magnitude, loss = Mathf.Min( speed, cRollingFriction * dt );
								if( speed > 0 ) rb.velocity -= along / speed * loss;
								rb.angularVelocity *= 1 - cAngularDamping;
							}
						}
						collisions.Add( ( own, other, before, centre - n * r, n ) );
					}
				}
			}
			foreach( var ( own, other, velocity, point, normal ) in collisions ) {
				string message = sContacts.Contains( ( own, other ) ) ? "OnCollisionStay" : "OnCollisionEnter";
				Vector3 otherVelocity = other.attachedRigidbody ? other.attachedRigidbody.velocity : Vector3.zero;
				SendAll( own.attachedRigidbody.gameObject, message, new Collision { collider = other, relativeVelocity = velocity - otherVelocity,
					contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = own, otherCollider = other } } } );
				SendAll( other.attachedRigidbody ? other.attachedRigidbody.gameObject : other.gameObject, message, new Collision { collider = own,
					relativeVelocity = otherVelocity - velocity,
					contacts = new[] { new ContactPoint { point = point, normal = -normal, thisCollider = other, otherCollider = own } } } );
			}
			foreach( var ( own, other ) in sContacts.Where( p => !contacts.Contains( p ) && Alive( p ) ) ) {
				SendAll( own.attachedRigidbody ? own.attachedRigidbody.gameObject : own.gameObject, "OnCollisionExit", new Collision { collider = other, contacts = new ContactPoint[ 0 ] } );
				SendAll( other.gameObject, "OnCollisionExit", new Collision { collider = own, contacts = new ContactPoint[ 0 ] } );
			}
			foreach( var ( own, other ) in triggers.Where( p => !sTriggers.Contains( p ) ) ) Trigger( own, other, "OnTriggerEnter" );
			foreach( var ( own, other ) in sTriggers.Where( p => !triggers.Contains( p ) && Alive( p ) ) ) Trigger( own, other, "OnTriggerExit" );
			sContacts = contacts;
			sTriggers = triggers;
		}

		static bool Alive( (Collider, Collider) pair )
		{
			return pair.Item1 && pair.Item2 && pair.Item1.gameObject.isLive && pair.Item2.gameObject.isLive;
		}

		static void Trigger( Collider own, Collider other, string message )
		{
			if( !own || !other ) return;
			SendAll( own.attachedRigidbody.gameObject, message, other );
			if( other ) SendAll( other.attachedRigidbody ? other.attachedRigidbody.gameObject : other.gameObject, message, own );
		}

		static void SendAll( GameObject target, string message, object arg )
		{
			if( !target || !target.isLive ) return;
			foreach( var mb in target.GetComponents<MonoBehaviour>() )
				if( mb.enabled && mb.awoken ) Engine.Send( mb, message, arg );
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get {
				foreach( var root in SceneManager.LiveRoots() )
					foreach( var t in root.transform.Hierarchy() ) {
						var cam = t.GetComponent<Camera>();
						if( cam && cam.enabled && t.gameObject.isLive && t.gameObject.tag == "MainCamera" ) return cam;
					}
				return null;
			}
		}

		float Aspect() { return (float)Screen.width / Screen.height; }
		float TanHalf() { return Mathf.Tan( fieldOfView * 0.5f * Mathf.Deg2Rad ); }

		public Ray ScreenPointToRay( Vector3 position )
		{
			float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
			Quaternion rot = transform.rotation;
			if( orthographic ) {
				Vector3 offset = new Vector3( nx * orthographicSize * Aspect(), ny * orthographicSize, nearClipPlane );
				return new Ray( transform.position + rot * offset, rot * Vector3.forward );
			}
			Vector3 dir = new Vector3( nx * TanHalf() * Aspect(), ny * TanHalf(), 1 );
			return new Ray( transform.position + rot * dir * nearClipPlane, rot * dir );
		}

		public Vector3 WorldToScreenPoint( Vector3 position )
		{
			Vector3 local = Quaternion.Inverse( transform.rotation ) * ( position - transform.position );
			float nx, ny;
			if( orthographic ) { nx = local.x / ( orthographicSize * Aspect() ); ny = local.y / orthographicSize; }
			else { nx = local.x / ( local.z * TanHalf() * Aspect() ); ny = local.y / ( local.z * TanHalf() ); }
			return new Vector3( ( nx + 1 ) * 0.5f * Screen.width, ( ny + 1 ) * 0.5f * Screen.height, local.z );
		}
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint( Camera cam, Vector3 worldPoint )
		{
			return cam ? (Vector2)cam.WorldToScreenPoint( worldPoint ) : (Vector2)worldPoint;
		}
	}
}
