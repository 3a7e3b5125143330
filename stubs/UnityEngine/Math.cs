// Stand-in for the Unity engine: math types with Unity's conventions (left-handed; Euler angles
// applied Z, then X, then Y), Mathf, colours, Rect and AnimationCurve.
using System;

namespace UnityEngine
{
	public struct Vector2 : IEquatable<Vector2>
	{
		public float x, y;
		public Vector2( float x, float y ) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2( 0, 0 ); } }
		public static Vector2 one { get { return new Vector2( 1, 1 ); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt( sqrMagnitude ); } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }
		public static float Distance( Vector2 a, Vector2 b ) { return ( a - b ).magnitude; }
		public static Vector2 Scale( Vector2 a, Vector2 b ) { return new Vector2( a.x * b.x, a.y * b.y ); }
		public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }
		public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
		public static Vector2 operator -( Vector2 a ) { return new Vector2( -a.x, -a.y ); }
		public static Vector2 operator *( Vector2 a, float d ) { return new Vector2( a.x * d, a.y * d ); }
		public static Vector2 operator *( float d, Vector2 a ) { return a * d; }
		public static Vector2 operator /( Vector2 a, float d ) { return new Vector2( a.x / d, a.y / d ); }
		public static bool operator ==( Vector2 a, Vector2 b ) { return ( a - b ).sqrMagnitude < 1e-10f; }
		public static bool operator !=( Vector2 a, Vector2 b ) { return !( a == b ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
		public bool Equals( Vector2 o ) { return x == o.x && y == o.y; }
		public override bool Equals( object o ) { return o is Vector2 v && Equals( v ); }
		public override int GetHashCode() { return x.GetHashCode() ^ ( y.GetHashCode() << 2 ); }
		public override string ToString() { return string.Format( "({0:F1}, {1:F1})", x, y ); }
	}

	public struct Vector3 : IEquatable<Vector3>
	{
		public float x, y, z;
		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public Vector3( float x, float y ) : this( x, y, 0 ) { }
		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
		public static Vector3 down { get { return new Vector3( 0, -1, 0 ); } }
		public static Vector3 right { get { return new Vector3( 1, 0, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		/// <summary>
		/// Any index other than 0 or 1 reads or writes z here, unlike Unity, which throws
		/// IndexOutOfRangeException for an index outside 0 to 2.
		/// </summary>
		public float this[ int i ]
		{
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if( i == 0 ) x = value; else if( i == 1 ) y = value; else z = value; }
		}
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt( sqrMagnitude ); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Dot( Vector3 a, Vector3 b ) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross( Vector3 a, Vector3 b ) { return new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x ); }
		public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }
		public static float Distance( Vector3 a, Vector3 b ) { return ( a - b ).magnitude; }
		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) { t = Mathf.Clamp01( t ); return a + ( b - a ) * t; }
		public static Vector3 Reflect( Vector3 d, Vector3 n ) { return d - 2 * Dot( d, n ) * n; }
		/// <summary>
		/// A zero-length n divides by zero here and gives NaN components, unlike Unity, which
		/// returns Vector3.zero when the normal's squared length is below its epsilon.
		/// </summary>
		public static Vector3 Project( Vector3 v, Vector3 n ) { return n * ( Dot( v, n ) / n.sqrMagnitude ); }
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator -( Vector3 a ) { return new Vector3( -a.x, -a.y, -a.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator *( float d, Vector3 a ) { return a * d; }
		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
		public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).sqrMagnitude < 1e-10f; }
		public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
		public bool Equals( Vector3 o ) { return x == o.x && y == o.y && z == o.z; }
		public override bool Equals( object o ) { return o is Vector3 v && Equals( v ); }
		public override int GetHashCode() { return x.GetHashCode() ^ ( y.GetHashCode() << 2 ) ^ ( z.GetHashCode() >> 2 ); }
		public override string ToString() { return string.Format( "({0:F1}, {1:F1}, {2:F1})", x, y, z ); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }

		public static Quaternion AngleAxis( float angle, Vector3 axis )
		{
			axis = axis.normalized;
			float half = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin( half );
			return new Quaternion( axis.x * s, axis.y * s, axis.z * s, Mathf.Cos( half ) );
		}
		public static Quaternion Euler( float x, float y, float z )
		{
			return AngleAxis( y, Vector3.up ) * AngleAxis( x, Vector3.right ) * AngleAxis( z, Vector3.forward );
		}
		public static Quaternion Euler( Vector3 e ) { return Euler( e.x, e.y, e.z ); }

		public Vector3 eulerAngles
		{
			get {
				Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * Vector3.right;
				float ex = Mathf.Asin( Mathf.Clamp( -f.y, -1, 1 ) ), ey, ez;
				if( Mathf.Abs( f.y ) < 0.9999f ) {
					ey = Mathf.Atan2( f.x, f.z );
					ez = Mathf.Atan2( r.y, u.y );
				}
				else {
					ey = Mathf.Atan2( -r.z, r.x );
					ez = 0;
				}
				return new Vector3( Wrap( ex * Mathf.Rad2Deg ), Wrap( ey * Mathf.Rad2Deg ), Wrap( ez * Mathf.Rad2Deg ) );
			}
		}
		static float Wrap( float a ) { a %= 360f; return a < 0 ? a + 360f : a; }

		public static Quaternion LookRotation( Vector3 forward ) { return LookRotation( forward, Vector3.up ); }
		public static Quaternion LookRotation( Vector3 forward, Vector3 up )
		{
			Vector3 f = forward.normalized;
			// A zero forward vector silently gives identity here, while Unity also logs that the
			// look rotation viewing vector is zero.
			if( f.sqrMagnitude == 0 ) return identity;
			Vector3 r = Vector3.Cross( up, f ).normalized;
			if( r.sqrMagnitude == 0 ) r = Vector3.Cross( Vector3.forward, f ).normalized;
			Vector3 u = Vector3.Cross( f, r );
			return FromBasis( r, u, f );
		}
		static Quaternion FromBasis( Vector3 r, Vector3 u, Vector3 f )
		{
			float trace = r.x + u.y + f.z;
			if( trace > 0 ) {
				float s = Mathf.Sqrt( trace + 1 ) * 2;
				return new Quaternion( ( u.z - f.y ) / s, ( f.x - r.z ) / s, ( r.y - u.x ) / s, 0.25f * s );
			}
			if( r.x > u.y && r.x > f.z ) {
				float s = Mathf.Sqrt( 1 + r.x - u.y - f.z ) * 2;
				return new Quaternion( 0.25f * s, ( u.x + r.y ) / s, ( f.x + r.z ) / s, ( u.z - f.y ) / s );
			}
			if( u.y > f.z ) {
				float s = Mathf.Sqrt( 1 + u.y - r.x - f.z ) * 2;
				return new Quaternion( ( u.x + r.y ) / s, 0.25f * s, ( f.y + u.z ) / s, ( f.x - r.z ) / s );
			}
			{
				float s = Mathf.Sqrt( 1 + f.z - r.x - u.y ) * 2;
				return new Quaternion( ( f.x + r.z ) / s, ( f.y + u.z ) / s, 0.25f * s, ( r.y - u.x ) / s );
			}
		}

		public static Quaternion Inverse( Quaternion q ) { return new Quaternion( -q.x, -q.y, -q.z, q.w ); }
		public static float Dot( Quaternion a, Quaternion b ) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static float Angle( Quaternion a, Quaternion b )
		{
			return Mathf.Acos( Mathf.Min( Mathf.Abs( Dot( a, b ) ), 1f ) ) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Slerp( Quaternion a, Quaternion b, float t )
		{
			t = Mathf.Clamp01( t );
			float d = Dot( a, b );
			if( d < 0 ) { b = new Quaternion( -b.x, -b.y, -b.z, -b.w ); d = -d; }
			float wa, wb;
			if( d > 0.9995f ) { wa = 1 - t; wb = t; }
			else {
				float th = Mathf.Acos( d ), s = Mathf.Sin( th );
				wa = Mathf.Sin( ( 1 - t ) * th ) / s;
				wb = Mathf.Sin( t * th ) / s;
			}
			var q = new Quaternion( a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb );
			float m = Mathf.Sqrt( Dot( q, q ) );
			return new Quaternion( q.x / m, q.y / m, q.z / m, q.w / m );
		}

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}
		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			var u = new Vector3( q.x, q.y, q.z );
			Vector3 t = 2 * Vector3.Cross( u, v );
			return v + q.w * t + Vector3.Cross( u, t );
		}
		/// <summary>
		/// Prints the Euler angles in degrees, unlike Unity, which prints the four components x, y,
		/// z and w.
		/// </summary>
		public override string ToString() { return eulerAngles.ToString(); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Infinity = float.PositiveInfinity;
		public static float Sin( float f ) { return (float)Math.Sin( f ); }
		public static float Cos( float f ) { return (float)Math.Cos( f ); }
		public static float Tan( float f ) { return (float)Math.Tan( f ); }
		public static float Asin( float f ) { return (float)Math.Asin( f ); }
		public static float Acos( float f ) { return (float)Math.Acos( f ); }
		public static float Atan2( float y, float x ) { return (float)Math.Atan2( y, x ); }
		public static float Sqrt( float f ) { return (float)Math.Sqrt( f ); }
		public static float Pow( float f, float p ) { return (float)Math.Pow( f, p ); }
		public static float Log10( float f ) { return (float)Math.Log10( f ); }
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static int Abs( int i ) { return Math.Abs( i ); }
		public static float Sign( float f ) { return f >= 0f ? 1f : -1f; }
		public static float Min( float a, float b ) { return a < b ? a : b; }
		public static int Min( int a, int b ) { return a < b ? a : b; }
		public static float Max( float a, float b ) { return a > b ? a : b; }
		public static int Max( int a, int b ) { return a > b ? a : b; }
		public static float Clamp( float v, float min, float max ) { return v < min ? min : v > max ? max : v; }
		public static int Clamp( int v, int min, int max ) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01( float v ) { return Clamp( v, 0f, 1f ); }
		public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }
		public static float Round( float f ) { return (float)Math.Round( f ); }
		public static int RoundToInt( float f ) { return (int)Math.Round( f ); }
		public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color( float r, float g, float b ) : this( r, g, b, 1f ) { }
		public static Color white { get { return new Color( 1, 1, 1 ); } }
		public static Color black { get { return new Color( 0, 0, 0 ); } }
		public static Color red { get { return new Color( 1, 0, 0 ); } }
		public static Color cyan { get { return new Color( 0, 1, 1 ); } }
		public static Color magenta { get { return new Color( 1, 0, 1 ); } }
		public static Color clear { get { return new Color( 0, 0, 0, 0 ); } }

		/// <summary>Hue, saturation and value in 0..1 to an opaque colour.</summary>
		public static Color HSVToRGB( float h, float s, float v )
		{
			h = ( ( h % 1f ) + 1f ) % 1f * 6f;
			int i = (int)Math.Floor( h ) % 6;
			float f = h - (float)Math.Floor( h );
			float p = v * ( 1 - s ), q = v * ( 1 - s * f ), t = v * ( 1 - s * ( 1 - f ) );
			switch( i ) {
			case 0: return new Color( v, t, p );
			case 1: return new Color( q, v, p );
			case 2: return new Color( p, v, t );
			case 3: return new Color( p, q, v );
			case 4: return new Color( t, p, v );
			default: return new Color( v, p, q );
			}
		}
		public static implicit operator Color( Color32 c ) { return new Color( c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f ); }
		public override string ToString() { return string.Format( "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a ); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32( byte r, byte g, byte b, byte a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		static byte B( float v ) { return (byte)Mathf.Round( Mathf.Clamp01( v ) * 255 ); }
		public static implicit operator Color32( Color c ) { return new Color32( B( c.r ), B( c.g ), B( c.b ), B( c.a ) ); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect( Vector2 position, Vector2 size ) : this( position.x, position.y, size.x, size.y ) { }
		public Vector2 min { get { return new Vector2( x, y ); } }
		public Vector2 size { get { return new Vector2( width, height ); } }
		public bool Contains( Vector2 p ) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
		public bool Contains( Vector3 p ) { return Contains( (Vector2)p ); }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe( float time, float value, float inTangent = 0, float outTangent = 0 )
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		/// <summary>
		/// Callers get and hold the live array, so editing an element changes the curve, unlike
		/// Unity, whose keys property returns a copy and takes effect only when a whole array is
		/// assigned back.
		/// </summary>
		public Keyframe[] keys;
		public AnimationCurve( params Keyframe[] keys ) { this.keys = keys; }
		public static AnimationCurve EaseInOut( float t0, float v0, float t1, float v1 )
		{
			return new AnimationCurve( new Keyframe( t0, v0 ), new Keyframe( t1, v1 ) );
		}

		/// <summary>Hermite interpolation between the keys around t; held flat outside them.</summary>
		public float Evaluate( float t )
		{
			if( keys.Length == 0 ) return 0;
			if( t <= keys[ 0 ].time ) return keys[ 0 ].value;
			for( int i = 1; i < keys.Length; i++ ) {
				Keyframe k0 = keys[ i - 1 ], k1 = keys[ i ];
				if( t > k1.time ) continue;
				float dt = k1.time - k0.time, s = ( t - k0.time ) / dt, s2 = s * s, s3 = s2 * s;
				return ( 2 * s3 - 3 * s2 + 1 ) * k0.value + ( s3 - 2 * s2 + s ) * dt * k0.outTangent
					+ ( -2 * s3 + 3 * s2 ) * k1.value + ( s3 - s2 ) * dt * k1.inTangent;
			}
			return keys[ keys.Length - 1 ].value;
		}
	}
}
