/*
 * Runs an on-screen debug console, with helpers that log, warn, assert and report. The first read
 * of mInstance builds a screen-space overlay canvas with a single Text child and keeps it across
 * scene loads. Log and DRAWFPS append lines to mBuffer. The seq_DrawConsole coroutine copies
 * mBuffer into the Text at the end of each frame and then empties it, so only lines added since
 * the last draw are shown. The same loop handles the debug keys and counts frames for the FPS
 * figure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class DebugEngine : MonoBehaviour
{
	/// <summary>
	/// Static gate shared by every caller: while it is false, addLog, clear and lockConsoleImpl
	/// return without doing anything.
	/// </summary>
	public static bool mIsAvailable = true;
	/// <summary>
	/// Set by SetLockConsole and cleared by clear(); while set, addLog drops messages.
	/// </summary>
	bool mLockConsole;

	float mFPSNextPeriod;
	/// <summary>
	/// mFPSAccumlator counts frames in the current one-second period, and mLastFPS keeps the count
	/// of the last completed period.
	/// </summary>
	int mFPSAccumlator, mLastFPS;


	//####################################################################################################
	// Static

	const int cConsoleFontSize = 26;
	static DebugEngine sInstance;
	/// <summary>
	/// Static so the static helpers and the single instance share one Text, which is assigned when
	/// mInstance first builds the console.
	/// </summary>
	static Text mDebugConsoleText;


	//####################################################################################################
	// Public

	public static bool isAvailable()
	{
		return mIsAvailable;
	}

	public static DebugEngine mInstance
	{
		get
		{
			if( !sInstance ) {
				// The canvas components are passed to the constructor so the object gets them
				// before DebugEngine is added to it.
				GameObject obj = new GameObject( "_DebugEngineController", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster) );
				sInstance = obj.AddComponent<DebugEngine>();
				
				Canvas root_canvas = obj.GetComponent<Canvas>();
				root_canvas.renderMode = RenderMode.ScreenSpaceOverlay;

				GameObject child_console = new GameObject( "DebugConsole", typeof(CanvasRenderer) );
				mDebugConsoleText = child_console.AddComponent<Text>();
				mDebugConsoleText.font = Resources.GetBuiltinResource( typeof(Font), "Arial.ttf" ) as Font;
				mDebugConsoleText.raycastTarget = false;
				mDebugConsoleText.fontSize = cConsoleFontSize;

				RectTransform rect = child_console.GetComponent<RectTransform>();
				rect.SetParent( obj.transform, false );
				// Anchors and pivot at the top-left corner, so the text sits 10 units right of and
				// 10 units below that corner.
				rect.anchorMin = new Vector2( 0.0f, 1.0f );
				rect.anchorMax = new Vector2( 0.0f, 1.0f );
				rect.pivot = new Vector2( 0.0f, 1.0f );
				rect.anchoredPosition = new Vector2( 10.0f, -10.0f ); // position offset from pivot
				// The size comes from the screen dimensions at the moment the console is created.
				rect.sizeDelta = new Vector2( Screen.width, Screen.height ); // width and height offset from AnchorMin & AnchorMax
				
				UnityEngine.Object.DontDestroyOnLoad( obj );
			}
			return sInstance;
		}
	}

	void Start()
	{
		StartCoroutine( seq_DrawConsole() );
	}


	//####################################################################################################
	// Coroutines

	IEnumerator seq_DrawConsole()
	{
		while( true ) {
			yield return null;

			// console debug commands
			// - toggle console (F1)
			if( Input.GetKeyDown( KeyCode.F1 ) ) {
				// Each F1 press shows or hides the console.
				mDebugConsoleText.gameObject.SetActive( !mDebugConsoleText.gameObject.activeSelf );
			}

			// - slow actions
			if( Input.GetKeyDown( KeyCode.Alpha4 ) ) {
				// Key 4 toggles between a full stop (0) and normal speed; keys 5 and 6 toggle 0.1x
				// and 0.5x in the same way.
				Time.timeScale = 0.0f < Time.timeScale ? 0.0f: 1.0f;
			}
			else
			if( Input.GetKeyDown( KeyCode.Alpha5 ) ) {
				Time.timeScale = Time.timeScale != 0.1f ? 0.1f : 1.0f;
			}
			else
			if( Input.GetKeyDown( KeyCode.Alpha6 ) ) {
				Time.timeScale = Time.timeScale != 0.5f ? 0.5f : 1.0f;
			}

			// The wait lets lines logged during this frame reach mBuffer before it is drawn.
			yield return new WaitForEndOfFrame();

			// display log messages
			if( mBuffer.Length < 10000 ) {
				// When the buffer holds 10000 characters or more, the previous text stays on
				// screen, but the buffer is still cleared below.
				mDebugConsoleText.text = mBuffer;
			}
			clear();


			// - count fps
			 ++mFPSAccumlator;
			// Each period ends one second after the last one closed, so at a steady 60 frames per
			// second mLastFPS reads 60.
			if( mFPSNextPeriod < Time.realtimeSinceStartup ) {
				mLastFPS = mFPSAccumlator;
				mFPSAccumlator = 0;
				mFPSNextPeriod = Time.realtimeSinceStartup + 1.0f;
			}
		}
	}

	string mBuffer = string.Empty;
	void addLog( string message )
	{
		if( !mIsAvailable || mLockConsole ) {
			return;
		}
		mBuffer += message + "\n";
	}

	void setConsoleColor( Color color )
	{
		mDebugConsoleText.color = color;
	}

	void clear()
	{
		if( !mIsAvailable ) {
			return;
		}
		mLockConsole = false;
		mBuffer = string.Empty;
	}
	
	void lockConsoleImpl( bool backscreen )
	{
		if( !mIsAvailable ) {
			return;
		}
		mLockConsole = true;
	}


	//####################################################################################################
	// Debug Output

	public static void SetLockConsole( bool backscreen = false )
	{
		mInstance.lockConsoleImpl( backscreen );
	}

	/// <summary>
	/// Calls to the methods marked _DEBUG only take effect where that symbol is defined at the call
	/// site.
	/// </summary>
	[Conditional("_DEBUG")]
	public static void Log( string message )
	{
		mInstance.addLog( message );
	}

	[Conditional("_DEBUG")]
	public static void SetConsoleColor( Color color )
	{
		mInstance.setConsoleColor( color );
	}
	
	[Conditional("_DEBUG")]
	public static void Clear()
	{
		mInstance.clear();
	}

	[Conditional("_DEBUG")]
	public static void ASSERT( bool condition, string message = "" )
	{
		if( !condition ) {
			Debug.LogError( "<color=red>" + message + "</color>" );
			if( Debug.isDebugBuild ) {
				// Debug.Break pauses the editor at the failed assertion; it is reached only in
				// debug builds.
				Debug.Break();
			}
		}
	}

	public static bool WARNING( bool condition, string message = "" )
	{
		if( !condition ) {
			Debug.LogWarning( message );
		}
		// Returns the condition itself, so a caller can log a warning and branch in the same if.
		return condition;
	}

	public static bool WARNING( string message = "" )
	{
		Debug.LogWarning( message );
		return true;
	}
	
	[Conditional("_DEBUG")]
	public static void REPORT( string message = "" )
	{
		Debug.Log( message );
	}

	[Conditional("_DEBUG")]
	public static void REPORT( string message, params object[] args )
	{
		// Each argument is appended directly after the message, followed by ", ". For example,
		// REPORT("pos", 1, 2) logs "pos1, 2, ".
		StringBuilder sb = new StringBuilder( message );
		foreach( object obj in args ) {
			sb.Append( obj.ToString() );
			sb.Append( ", " );
		}
		Debug.Log( sb );
	}
	
	public static void SYS_REPORT( string message = "" )
	{
		Debug.Log( message );
	}

	[Conditional("_DEBUG")]
	public static void DRAWFPS()
	{
		mInstance.addLog( "FPS: " + mInstance.mLastFPS );
	}
}
