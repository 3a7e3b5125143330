// Stand-in for the Unity engine: UI (Graphic, Image, Text, Button, Canvas, CanvasGroup), UnityEvent,
// the event system that hands pointers to buttons, Sprite, Material, Renderer, AudioSource (keeps its
// play state; there is no sound device), Texture2D and Gizmos (no editor, so nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid( Vector2 sp, Camera eventCamera ); }

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public enum TextureFormat { RGB24, ARGB32 }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		readonly Color[] mPixels;
		public int width { get; }
		public int height { get; }
		public Texture2D( int width, int height, TextureFormat format, bool mipChain )
		{
			this.width = width;
			this.height = height;
			mPixels = new Color[ width * height ];
		}
		/// <summary>
		/// Coordinates outside the texture are not wrapped or clamped as Unity's wrap mode does,
		/// and they index the flat array directly.
		/// </summary>
		public Color GetPixel( int x, int y ) { return mPixels[ y * width + x ]; }
		public void SetPixel( int x, int y, Color c ) { mPixels[ y * width + x ] = c; }
		/// <summary>Copies from the screen, which with no renderer is black.</summary>
		public void ReadPixels( Rect source, int destX, int destY )
		{
			for( int y = 0; y < (int)source.height && y + destY < height; y++ )
				for( int x = 0; x < (int)source.width && x + destX < width; x++ ) SetPixel( x + destX, y + destY, Color.black );
		}
		public void Apply() { }

		/// <summary>An 8-bit RGBA PNG, rows top first.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for( int y = height - 1; y >= 0; y-- ) {
				raw.WriteByte( 0 );
				for( int x = 0; x < width; x++ ) {
					Color32 c = GetPixel( x, y );
					raw.Write( new[] { c.r, c.g, c.b, c.a }, 0, 4 );
				}
			}
			var z = new MemoryStream();
			using( var zs = new ZLibStream( z, CompressionLevel.Fastest, true ) ) raw.WriteTo( zs );
			var png = new MemoryStream();
			png.Write( new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8 );
			var header = new List<byte>();
			header.AddRange( BigEndian( width ) );
			header.AddRange( BigEndian( height ) );
			header.AddRange( new byte[] { 8, 6, 0, 0, 0 } );
			Chunk( png, "IHDR", header.ToArray() );
			Chunk( png, "IDAT", z.ToArray() );
			Chunk( png, "IEND", new byte[ 0 ] );
			return png.ToArray();
		}
		static byte[] BigEndian( int v ) { return new[] { (byte)( v >> 24 ), (byte)( v >> 16 ), (byte)( v >> 8 ), (byte)v }; }
		static void Chunk( Stream s, string type, byte[] data )
		{
			byte[] body = System.Text.Encoding.ASCII.GetBytes( type ).Concat( data ).ToArray();
			s.Write( BigEndian( data.Length ), 0, 4 );
			s.Write( body, 0, body.Length );
			uint crc = 0xffffffff;
			foreach( byte b in body ) {
				crc ^= b;
				for( int k = 0; k < 8; k++ ) crc = ( crc & 1 ) != 0 ? 0xedb88320 ^ ( crc >> 1 ) : crc >> 1;
			}
			s.Write( BigEndian( (int)~crc ), 0, 4 );
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		/// <summary>
		/// The pivot is dropped here, while Unity keeps it on the sprite.
		/// </summary>
		public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot ) { return new Sprite { texture = texture, rect = rect }; }
		/// <summary>A blank placeholder sprite of that name and size.</summary>
		public static Sprite Blank( string name, float width = 64, float height = 64 ) { return new Sprite { name = name, rect = new Rect( 0, 0, width, height ) }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material( string name ) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}
	public class MeshRenderer : Renderer { }

	public class AudioClip : Object
	{
		public AudioClip( string name ) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1.0f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Playing stays true until Stop or Pause, even for a clip that does not loop, while Unity
		/// clears it when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere( Vector3 center, float radius ) { }
		public static void DrawWireSphere( Vector3 center, float radius ) { }
		public static void DrawWireCube( Vector3 center, Vector3 size ) { }
	}

	[RequireComponent( typeof( RectTransform ) )]
	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}
	public class CanvasRenderer : Component { }
	/// <summary>
	/// These values are only stored, and the pointer handling here does not read them, while in
	/// Unity they fade the UI below the group and can block or disable it.
	/// </summary>
	public class CanvasGroup : Component
	{
		public float alpha = 1.0f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> mListeners = new List<UnityAction>();
		public void AddListener( UnityAction call ) { mListeners.Add( call ); }
		public void RemoveListener( UnityAction call ) { mListeners.Remove( call ); }
		public void Invoke() { foreach( var call in mListeners.ToArray() ) call(); }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
		public Vector2 pressPosition;
	}

	public interface IPointerDownHandler { void OnPointerDown( PointerEventData eventData ); }
	public interface IPointerUpHandler { void OnPointerUp( PointerEventData eventData ); }
	public interface IPointerClickHandler { void OnPointerClick( PointerEventData eventData ); }

	/// <summary>Hands the touch or left mouse button to the topmost button under it.</summary>
	public static class EventSystem
	{
		static UI.Button sPressed;
		static PointerEventData sData;

		internal static void Process()
		{
			bool down = Input.touchCount > 0 ? Input.GetTouch( 0 ).phase == TouchPhase.Began : Input.GetMouseButtonDown( 0 );
			bool up = Input.touchCount > 0 ? Input.GetTouch( 0 ).phase == TouchPhase.Ended : Input.GetMouseButtonUp( 0 );
			Vector2 pos = Input.touchCount > 0 ? Input.GetTouch( 0 ).position : (Vector2)Input.mousePosition;
			if( down ) {
				sData = new PointerEventData { position = pos, pressPosition = pos };
				sPressed = ButtonAt( pos );
				if( sPressed ) sPressed.OnPointerDown( sData );
			}
			else if( up && sPressed ) {
				var pressed = sPressed;
				sPressed = null;
				sData.position = pos;
				pressed.OnPointerUp( sData );
				if( pressed && ButtonAt( pos ) == pressed ) pressed.OnPointerClick( sData );
			}
		}

		/// <summary>
		/// Unity raycasts against every Graphic with raycastTarget set and sends events to any
		/// handler. Here only Buttons are found, the last live one containing the point wins,
		/// raycastTarget and CanvasGroup are not consulted, and a raycast filter gets a null
		/// camera.
		/// </summary>
		static UI.Button ButtonAt( Vector2 pos )
		{
			return Engine.LiveBehaviours().OfType<UI.Button>().LastOrDefault( b => b.enabled && b.interactable
				&& ( b.transform as RectTransform )?.Contains( pos ) == true && ( !( b is ICanvasRaycastFilter f ) || f.IsRaycastLocationValid( pos, null ) ) );
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent( typeof( RectTransform ) ), RequireComponent( typeof( CanvasRenderer ) )]
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1.0f;
		public void SetNativeSize() { if( sprite ) rectTransform.sizeDelta = sprite.rect.size; }
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
	}

	public class CanvasScaler : MonoBehaviour { }
	public class GraphicRaycaster : MonoBehaviour { }

	public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public bool interactable = true;
		protected virtual void Awake() { }
		protected virtual void Start() { }
		protected virtual void OnEnable() { }
		public virtual void OnPointerDown( PointerEventData eventData ) { }
		public virtual void OnPointerUp( PointerEventData eventData ) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		[NonSerialized] ButtonClickedEvent mOnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return mOnClick; } set { mOnClick = value; } }
		public virtual void OnPointerClick( PointerEventData eventData ) { if( isActiveAndEnabled && interactable ) onClick.Invoke(); }
	}
}
