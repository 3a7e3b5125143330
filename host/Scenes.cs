// The scenes that lived in the Unity editor, set up by code: only the objects, names, tags, layers,
// components and Inspector fields that the game's scripts look up. Sprites, materials and sounds
// are blank placeholders named after their role. UI canvases span the 640x1136 screen, so a UI
// object's world position is its screen point.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Balls and the CororinPlane go on layer 8 and the Floor on layer 9; both numbers lie in
	/// Unity's user-layer range, which starts at 8.
	/// </summary>
	const int cPlayerLayer = 8, cGroundLayer = 9;

	public static void Register()
	{
		// Each scene name maps to a builder that creates the scene's objects when it loads;
		// Stage0001 and Stage0002 share one builder that takes the stage number, and the goal star
		// of stage n is given n + 1.
		SceneManager.Register( "Master", Master );
		SceneManager.Register( "Stage0000", RabbitStage );
		SceneManager.Register( "Stage0001", () => Stage( 1 ) );
		SceneManager.Register( "Stage0002", () => Stage( 2 ) );
		SceneManager.Register( "Stage0003", ScoreScreen );
	}

	// ---- building blocks ----
	static GameObject Make( string name, Transform parent, Vector3 position, params Type[] components )
	{
		// The components go to the GameObject constructor; the object is parented with
		// worldPositionStays false and then given its local position, so the position is relative
		// to the parent, or to the world for a root.
		var go = new GameObject( name, components );
		if( parent ) go.transform.SetParent( parent, false );
		go.transform.localPosition = position;
		return go;
	}
	static GameObject UI( string name, Transform parent, float x, float y, float w, float h, params Type[] components )
	{
		// RectTransform is put first so that the transform is created as one, which the cast below
		// needs; x and y become the local position and w and h the size.
		var go = Make( name, parent, new Vector3( x, y, 0 ), new[] { typeof( RectTransform ) }.Concat( components ).ToArray() );
		( (RectTransform)go.transform ).sizeDelta = new Vector2( w, h );
		return go;
	}
	static GameObject Img( string name, Transform parent, float x, float y, float size = 64, params Type[] components )
	{
		// The sprite is blank, named after the object and as large as the image; a size of 0 gives
		// a zero-sized image that only groups its children, as Lives and Params do.
		var go = UI( name, parent, x, y, size, size, new[] { typeof( Image ) }.Concat( components ).ToArray() );
		go.GetComponent<Image>().sprite = Sprite.Blank( name, size, size );
		return go;
	}
	static Text Label( string name, Transform parent, float x, float y, string text = "" )
	{
		var t = UI( name, parent, x, y, 400, 60, typeof( Text ) ).GetComponent<Text>();
		t.text = text;
		return t;
	}
	static GameObject Canvas( string name, params Type[] components )
	{
		// Centred at (320, 568) on the 640x1136 screen, so a child at local (0, 0) sits at the
		// screen centre and one at (-240, -468) at screen point (80, 100).
		return UI( name, null, Screen.width / 2, Screen.height / 2, Screen.width, Screen.height, components );
	}
	/// <summary>A UIController with the given steps, each a type and its parameter.</summary>
	static UIController Controller( GameObject go, int id, params (TweenTaskType type, int param)[] steps )
	{
		// mUIChain is given an empty array rather than left null; each step becomes one TweenTask,
		// in the order given.
		var c = go.AddComponent<UIController>();
		c.ControllerID = id;
		c.mUIChain = new GameObject[ 0 ];
		foreach( var s in steps ) c.TaskList.Add( new TweenTask { TaskType = s.type, Param = s.param } );
		return c;
	}
	static T Tween<T>( GameObject go, int task, float duration ) where T : UITween
	{
		var t = go.AddComponent<T>();
		t.TaskID = task;
		t.Duration = duration;
		return t;
	}
	/// <summary>A controller that plays one scale tween: forward from one size to another, back in reverse.</summary>
	static void ScaleAnim( GameObject go, int id, float from, float to, float duration = 0.2f )
	{
		// Controller id n gets a NewTask step with param n + 1 and the tween gets TaskID n + 1, so
		// HideButton, which is 0, pairs step param 1 with tween 1.
		Controller( go, id, ( TweenTaskType.NewTask, id + 1 ) );
		var s = Tween<TweenScale>( go, id + 1, duration );
		s.From = Vector3.one * from;
		s.To = Vector3.one * to;
	}
	static void Set( object target, string field, object value )
	{
		// The field is looked up on the target's runtime type, public or not; a name that is not
		// found makes GetField return null and SetValue then throws.
		target.GetType().GetField( field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic ).SetValue( target, value );
	}
	static GameObject Box( string name, Transform parent, Vector3 position, Vector3 size, Vector3 center, string tag = "Untagged", bool trigger = false, int layer = 0 )
	{
		// Size and centre are in the object's local space; with the defaults the box is an
		// untagged solid collider on layer 0.
		var go = Make( name, parent, position, typeof( BoxCollider ) );
		var box = go.GetComponent<BoxCollider>();
		box.size = size;
		box.center = center;
		box.isTrigger = trigger;
		go.tag = tag;
		go.layer = layer;
		return go;
	}
	/// <summary>A tall trigger, so that a ball flying over it still takes it.</summary>
	static GameObject Item( string name, Transform parent, float z, string tag, params Type[] components )
	{
		// With its centre 4.5 up and a height of 10, the box runs from y -0.5 to 9.5 above the
		// item's position, 1.5 wide and 1.5 deep.
		var go = Box( name, parent, new Vector3( 0, 0, z ), new Vector3( 1.5f, 10, 1.5f ), new Vector3( 0, 4.5f, 0 ), tag, true );
		foreach( var c in components ) go.AddComponent( c );
		return go;
	}
	/// <summary>A floor on the ground layer along the parent's z axis, with the pit trigger below.</summary>
	static Transform Ground( Quaternion direction, float back, float length )
	{
		// A root named Ground and turned by direction; course objects are made its children, so
		// their z positions run along the turned axis.
		var ground = Make( "Ground", null, Vector3.zero );
		ground.transform.localRotation = direction;
		// The floor is back + length long with its centre at (length - back) / 2, so it runs from
		// z -back to z length: back 3 and length 60 give size 63 centred at 28.5, from -3 to 60.
		// Its top face is at y 0.
		Box( "Floor", ground.transform, Vector3.zero, new Vector3( 12, 1, back + length ), new Vector3( 0, -0.5f, ( length - back ) / 2 ), layer: cGroundLayer );
		// The Hell trigger is a 400 by 400 sheet 6 below the ground's origin, tagged Hell.
		Box( "Hell", ground.transform, new Vector3( 0, -6, 0 ), new Vector3( 400, 1, 400 ), Vector3.zero, "Hell", true );
		return ground.transform;
	}
	static Sprite[] Sprites( string role, int count )
	{
		// Names run from role0 to role(count - 1), so Sprites("Angle", 4) gives Angle0 to Angle3.
		return Enumerable.Range( 0, count ).Select( i => Sprite.Blank( role + i ) ).ToArray();
	}

	static GameObject sAudioPrefab;
	/// <summary>_Audio: AudioManager with BGM and one source per sound effect.</summary>
	static GameObject AudioPrefab()
	{
		// The prefab is built once and kept in the static field, so every World, in every scene
		// loaded later, gets the same prefab.
		return sAudioPrefab = sAudioPrefab ?? SceneManager.MakePrefab( () => {
			var audio = Make( "_Audio", null, Vector3.zero, typeof( AudioManager ) );
			// One child per ESeID name follows BGM in enum order, each with a clip of the same
			// name; only BGM loops.
			foreach( string name in new[] { "BGM" }.Concat( Enum.GetNames( typeof( ESeID ) ) ) ) {
				var source = Make( name, audio.transform, Vector3.zero, typeof( AudioSource ) ).GetComponent<AudioSource>();
				source.clip = new AudioClip( name );
				source.loop = name == "BGM";
			}
			return audio;
		} );
	}
	static GameObject World( string name, int stage )
	{
		var go = Make( name, null, Vector3.zero, typeof( World ) );
		// Both fields are set through reflection by name; mCurrentStage is 0 for the mouse game
		// and the stage number for the touch stages.
		Set( go.GetComponent<World>(), "pfAudio", AudioPrefab() );
		Set( go.GetComponent<World>(), "mCurrentStage", stage );
		return go;
	}
	static GameObject Camera( string name, Type rig, string cameraName )
	{
		var cameraBase = Make( name, null, Vector3.zero, rig == null ? new Type[ 0 ] : new[] { rig } );
		// The base is tilted 30 degrees and turned by CororinCam's default yaw; the camera child
		// sits at the default range along the base's z axis, so turning the base moves the camera
		// around the base's origin.
		cameraBase.transform.localRotation = Quaternion.Euler( 30, CororinCam.cCameraDefaultRotateY, 0 );
		var cam = Make( cameraName, cameraBase.transform, new Vector3( 0, 0, CororinCam.cCameraDefaultRange ), typeof( Camera ) );
		cam.tag = "MainCamera";
		cam.GetComponent<Camera>().orthographic = true;
		cam.GetComponent<Camera>().orthographicSize = CororinCam.cDefaultCameraSize;
		return cameraBase;
	}
	static GameObject Ball( string name, params Type[] components )
	{
		// A sphere of radius 0.5 placed 0.5 up rests on the floor's top face at y 0.
		var go = Make( name, null, new Vector3( 0, 0.5f, 0 ), new[] { typeof( Rigidbody ), typeof( SphereCollider ) }.Concat( components ).ToArray() );
		go.layer = cPlayerLayer;
		go.GetComponent<SphereCollider>().radius = 0.5f;
		return go;
	}
	/// <summary>
	/// The cache outlives scene loads, so each character prefab is built once however often a stage
	/// is loaded.
	/// </summary>
	static readonly Dictionary<ECororinID, GameObject> sCharaPrefabs = new Dictionary<ECororinID, GameObject>();
	static GameObject Chara( ECororinID id, string name )
	{
		var go = Ball( name, typeof( TouchInput ), typeof( Cororin ) );
		go.GetComponent<Cororin>().CororinID = id;
		return go;
	}

	// ---- "Master": the loader with its fade panel ----
	static void Master()
	{
		var canvas = Canvas( "MasterCanvas", typeof( SequenceLoader ) );
		// The panel is made with size 0 and then stretched to the full screen; its controller 0
		// runs alpha tween 1 from 1 to 0 over half a second.
		var panel = Img( "LoadingPanel", canvas.transform, 0, 0, 0 );
		( (RectTransform)panel.transform ).sizeDelta = new Vector2( Screen.width, Screen.height );
		panel.GetComponent<Image>().color = Color.black;
		Controller( panel, 0, ( TweenTaskType.NewTask, 1 ) );
		var fade = Tween<TweenAlpha>( panel, 1, 0.5f );
		fade.From = 1;
		fade.To = 0;
		Make( "System", null, Vector3.zero, typeof( ScreenCapturer ), typeof( QualitySetter ) ).GetComponent<QualitySetter>().TempQuality = 2;
	}

	// ---- "Stage0001", "Stage0002": the touch game's stages ----
	static void Stage( int stage )
	{
		var world = World( "_World", stage );
		var manager = world.AddComponent<CororinManager>();
		foreach( var id in new[] { ECororinID.Ham, ECororinID.Usa, ECororinID.Ham_gold } ) {
			// Each iteration has its own id, so the lambda builds that iteration's character
			// whenever it runs; the lists are indexed by the enum value, Ham 1, Usa 2 and Ham_gold
			// 3, which leaves index 0 unset.
			if( !sCharaPrefabs.ContainsKey( id ) ) sCharaPrefabs[ id ] = SceneManager.MakePrefab( () => Chara( id, id.ToString() ) );
			manager.CororinList[ (int)id ] = sCharaPrefabs[ id ];
			manager.CororinSpriteList[ (int)id ] = Sprite.Blank( "Cororin_" + id );
		}
		// Besides the prefabs, one Ham is built straight into the scene.
		Chara( ECororinID.Ham, "Ham" );
		var cameraBase = Camera( "CameraBase", typeof( CororinCam ), "CameraObj" );
		StageUI2D();
		StageUICH();

		// The course runs along the ground's z axis: away from a touch above the character.
		var ground = Ground( Quaternion.Euler( 0, 135, 0 ), 3, 60 );
		// The floor runs from z -3 to 60 along a ground turned 135 degrees; z is where the fruit
		// row starts, 4 here and 24 on stage 2, past that stage's rails.
		float z = 4;
		if( stage == 2 ) {
			// The lever is 0.2 high, so only a rolling character (centre 0.5 up) trips it: the rail's arm above takes one in flight.
			var lever = Box( "ToyLever", ground, new Vector3( 0, 0, 3 ), new Vector3( 1.5f, 0.2f, 1.5f ), new Vector3( 0, 0.1f, 0 ), "ToyLever", true );
			lever.AddComponent<ToyLever>();
			// The arm is a child of the lever and turns to -60 degrees about z over 0.4 s.
			var arm = Make( "Lever", lever.transform, Vector3.zero, typeof( TweenRotation ) ).GetComponent<TweenRotation>();
			arm.Duration = 0.4f;
			arm.To = new Vector3( 0, 0, -60 );
			var gate = Make( "Gate", ground, new Vector3( 3, 0, 3 ) );
			// Controller 0 of the gate plays position tween 1, which lifts the gate 3 units over
			// half a second, and then a WaitUntil step with param 0; the lever keeps the gate as
			// its target.
			Controller( gate, 0, ( TweenTaskType.NewTask, 1 ), ( TweenTaskType.WaitUntil, 0 ) );
			var slide = Tween<TweenPosition>( gate, 1, 0.5f );
			slide.From = gate.transform.localPosition;
			slide.To = gate.transform.localPosition + Vector3.up * 3;
			lever.GetComponent<ToyLever>().mTarget = gate;

			// The begin rail at z 6 and the end rail at z 15.5 each point at the other.
			var begin = Rail( ground, 6, true );
			var end = Rail( ground, 15.5f, false );
			begin.mRailPairObj = end.gameObject;
			end.mRailPairObj = begin.gameObject;
			z = 24;
		}
		foreach( var tag in new[] { "ItemApple", "ItemCandy", "ItemBanana", "ItemPear", "ItemStrawberry" } ) {
			// The object's name drops the Item prefix, so ItemApple makes Apple; items are 1.5
			// apart, z 4 to 10 on stage 1 and 24 to 30 on stage 2.
			var item = Item( tag.Substring( 4 ), ground, z, tag );
			if( tag == "ItemCandy" ) {
				// The candy gets a renderer and three materials for CandyDrops; every other fruit
				// gets a SelfRotater.
				item.AddComponent<MeshRenderer>();
				item.AddComponent<CandyDrops>().mMaterials = new[] { new Material( "CandyRed" ), new Material( "CandyGreen" ), new Material( "CandyBlue" ) };
			}
			else item.AddComponent<SelfRotater>();
			z += 1.5f;
		}
		// The star sits at z 40 on both stages, beyond every fruit.
		var star = Item( "Star", ground, 40, "ItemStar", typeof( GoalStar ) );
		Set( star.GetComponent<GoalStar>(), "mNextStage", stage + 1 );
	}

	/// <summary>A rail on the course: its arm and the long part whose length sets where it lets go.</summary>
	static ToyRail Rail( Transform ground, float z, bool begin )
	{
		var rail = Make( "ToyRail", ground, new Vector3( 0, 0, z ), typeof( ToyRail ) );
		rail.GetComponent<ToyRail>().mIsBegin = begin;
		// The arm trigger is tagged ToyRail and the long part ToyRailArm.
		var arm = Box( "RailArm", rail.transform, Vector3.zero, new Vector3( 1.5f, 8, 1 ), new Vector3( 0, 4, 0.5f ), "ToyRail", true );
		// The long part's box spans local z 0 to 1, and the z scale of 10 stretches it to 10
		// units; placed at z 1 on the arm, it reaches from z 1 to 11.
		var longPart = Box( "RailLong", arm.transform, new Vector3( 0, 0.75f, 1 ), new Vector3( 0.5f, 0.5f, 1 ), new Vector3( 0, 0, 0.5f ), "ToyRailArm", true );
		longPart.transform.localScale = new Vector3( 1, 1, 10 );
		return rail.GetComponent<ToyRail>();
	}

	static void StageUI2D()
	{
		var root = Canvas( "UIRoot2D", typeof( UIManager2D ), typeof( UICharaSelect ) );
		var ui = root.GetComponent<UIManager2D>();
		// The sprites come in EFruitType order, Apple 0 to Star 4, at the 56 pixels of the fruit
		// icons.
		ui.cFruitsSprite = new[] { "Apple", "Banana", "Pear", "Strawberry", "Star" }.Select( n => Sprite.Blank( "Fruit_" + n, 56, 56 ) ).ToArray();
		var select = root.GetComponent<UICharaSelect>();
		// Each table has four colours, and SkillColor is indexed by ESkillType; Angles gives
		// Angle0 to Angle3 for the four ECororinAngle entries.
		select.SkillColor = new[] { Color.red, new Color( 0, 0, 1 ), new Color( 0, 1, 0 ), new Color( 1, 1, 0 ) };
		select.PowerColor = new[] { Color.white, new Color( 1, 1, 0 ), new Color( 1, 0.5f, 0 ), Color.red };
		select.AngleColor = new[] { new Color( 0.5f, 0.5f, 0.5f ), new Color( 0, 1, 0 ), Color.cyan, Color.magenta };
		select.Angles = Sprites( "Angle", 4 );
		select.EXP_ON = Sprite.Blank( "EXP_ON" );
		select.EXP_OFF = Sprite.Blank( "EXP_OFF" );
		var r = root.transform;
		// bottom is -468 from the canvas centre, which is screen y 100; buttons at x -240, 0 and
		// 240 land at screen x 80, 320 and 560.
		float bottom = 100 - Screen.height / 2;

		var change = Button( "ButtonChange", r, -240, bottom );
		Img( "Cororin", change.transform, 0, 0 );
		// ButtonChange scales from 1 to 0 on HideButton, and ButtonCancel, 120 above it, from 0 to
		// 1.
		ScaleAnim( change, (int)EUIAnim.HideButton, 1, 0 );
		var rotate = Button( "ButtonRotate", r, 0, bottom );
		foreach( var n in new[] { "Bar", "Highlight", "Button" } ) Img( n, rotate.transform, 0, 0 );
		var move = Button( "ButtonMove", r, 240, bottom );
		foreach( var n in new[] { "Area", "Button" } ) Img( n, move.transform, 0, 0 );
		ScaleAnim( Button( "ButtonCancel", r, -240, bottom + 120 ), (int)EUIAnim.HideButton, 0, 1 );
		Img( "MoveArrows", r, 240, bottom + 90 );

		var clear = Label( "StageClear", r, 0, 200, "STAGE CLEAR" ).gameObject;
		Controller( clear, 0, ( TweenTaskType.NewTask, 1 ) );
		// The label's alpha tween keeps its default From and To.
		Tween<TweenAlpha>( clear, 1, 0.5f );

		// Lives sits at y 498, which is screen y 1066, and holds Fruit00 to Fruit04 64 pixels
		// apart.
		var lives = Img( "Lives", r, -200, Screen.height / 2 - 70, 0 );
		for( int i = 0; i < 5; i++ ) {
			var fruit = Img( "Fruit0" + i, lives.transform, i * 64, 0, 56 );
			ScaleAnim( fruit, (int)EFruitAnim.Appear, 0, 1 );
			// Sparkle uses task 10, clear of task 1, which Appear's ScaleAnim takes on the same
			// icon.
			Controller( fruit, (int)EFruitAnim.Sparkle, ( TweenTaskType.NewTask, 10 ) );
			Tween<TweenRotation>( fruit, 10, 0.5f ).To = new Vector3( 0, 0, 360 );
		}

		var menu = Img( "CharaSelect", r, 0, 100, 0 );
		// Controller 0 opens the menu by scaling it from 0 to 1 as task 1.
		ScaleAnim( menu, 0, 0, 1 );
		Controller( menu, 1, ( TweenTaskType.NewTask, 2 ) );
		Controller( menu, 2, ( TweenTaskType.NewTask, 3 ) );
		for( int i = 0; i < 4; i++ ) {
			var slot = Img( "Chara0" + i, menu.transform, i * 260, 0, 200 );
			Controller( slot, 0, ( TweenTaskType.NewTask, 1 ) );
			Img( "Cororin", slot.transform, 0, 0, 160 );
		}
		var level = Img( "Level", menu.transform, -200, -150 );
		// Three objects are named SubText, under Level, Name and Skill, so only their parents tell
		// them apart.
		Label( "SubText", level.transform, 0, 0 );
		for( int i = 0; i < 10; i++ ) Img( "EXP0" + i, level.transform, 50 + i * 30, 0, 24 );
		Label( "SubText", Img( "Name", menu.transform, 0, -220 ).transform, 0, 0 );
		var parameters = Img( "Params", menu.transform, 0, -320, 0 );
		Img( "JumpType", Img( "Jump", parameters.transform, -200, 0 ).transform, 0, 0 );
		var power = Img( "Power", parameters.transform, 0, -80, 0 );
		for( int i = 0; i < 5; i++ ) Img( "Guage0" + i, power.transform, i * 40, 0, 32 );
		Label( "PowerText", power.transform, -200, 0 );
		var skill = Img( "Skill", power.transform, 0, -80 );
		Label( "SubText", skill.transform, 0, 0 );
		for( int i = 0; i < 3; i++ ) Img( "Star0" + i, skill.transform, 150 + i * 40, 0, 32 );
	}

	static GameObject Button( string name, Transform parent, float x, float y )
	{
		var go = Img( name, parent, x, y, 100, typeof( UIButtonEX ) );
		var button = go.GetComponent<UIButtonEX>();
		button.cButtonType = EUIButtonType.Circle;
		// A radius of 50 is half of the 100-pixel button.
		button.cRadius = 50;
		return go;
	}

	static void StageUICH()
	{
		var root = Make( "UIRootCH", null, Vector3.zero, typeof( UIManagerCH ) );
		var ch = root.GetComponent<UIManagerCH>();
		var canvas = Canvas( "Canvas" );
		// The canvas keeps its screen-centred world position when it moves under the plain
		// UIRootCH object.
		canvas.transform.SetParent( root.transform, true );
		Img( "Energy", Img( "GuageCircle", canvas.transform, 0, 0, 160 ).transform, 0, 0, 160 );
		ch.pfCororinPlane = SceneManager.MakePrefab( () => {
			// A 200 by 200 sheet 0.01 thick, a trigger on the player layer.
			var plane = Box( "CororinPlane", null, Vector3.zero, new Vector3( 200, 0.01f, 200 ), Vector3.zero, trigger: true, layer: cPlayerLayer );
			plane.AddComponent<MeshRenderer>();
			return plane;
		} );
		ch.pfForecastArrow = SceneManager.MakePrefab( () => Make( "ForecastArrow", null, Vector3.zero, typeof( MeshRenderer ) ) );
		ch.pfWedgeBig = SceneManager.MakePrefab( () => Make( "WedgeBig", null, Vector3.zero, typeof( MeshRenderer ) ) );
		ch.pfBlobShadow = SceneManager.MakePrefab( () => Make( "BlobShadow", null, Vector3.zero, typeof( MeshRenderer ) ) );
	}

	// ---- "Stage0003": the score screen ----
	static void ScoreScreen()
	{
		var canvas = Canvas( "ScoreCanvas", typeof( ScoreScene ) );
		Label( "Score", canvas.transform, 0, 200 );
		Button( "ButtonRetry", Img( "Buttons", canvas.transform, 0, -200, 0 ).transform, 0, 0 );
	}

	// ---- "Stage0000": the mouse game ----
	static void RabbitStage()
	{
		World( "World", 0 );
		// The rabbit is a ball like the touch characters, with its UI scripts on the same object.
		var rabbit = Ball( "Rabbit", typeof( Rabbit ), typeof( RabbitUI ), typeof( UIResourceManager ) );
		var ui = rabbit.GetComponent<RabbitUI>();
		ui.pfHamSprite = Sprite.Blank( "Ham" );
		ui.pfRHamSprite = Sprite.Blank( "RedHam" );
		// Twenty digit sprites: indices 0 to 9 are Number_Big0 to Number_Big9, and 10 to 19 are
		// Number_BigRed0 to Number_BigRed9.
		rabbit.GetComponent<UIResourceManager>().mNumber = Sprites( "Number_Big", 10 ).Concat( Sprites( "Number_BigRed", 10 ) ).ToArray();
		// A null rig gives a camera base with no script, posed as in the touch stages.
		Camera( "CameraBase", null, "Camera" );

		// The course runs away from the pointer above the rabbit on screen.
		var ground = Ground( Quaternion.Euler( 0, CororinCam.cCameraDefaultRotateY, 0 ), 4, 120 );
		// The floor runs from z -4 to 120; five plain apple triggers sit 3 apart at z 6 to 18, and
		// the star at 40.
		for( int i = 0; i < 5; i++ ) Item( "Apple0" + i, ground, 6 + i * 3, "ItemApple" );
		Item( "Star", ground, 40, "ItemStar" );

		var root2d = Canvas( "UIRoot2D" ).transform;
		var hams = Img( "Hams", root2d, -250, Screen.height / 2 - 70, 0 );
		for( int i = 0; i < 5; i++ ) Img( "Ham0" + i, hams.transform, i * 64, 0, 56 );
		var guage = Img( "Guage", root2d, 0, -300, 200 );
		Img( "GuageFill", guage.transform, 0, 0, 200 );
		Img( "GuageNeedle", guage.transform, 0, 0, 20 );
		// GainScore gets UIFadeNumber and a CanvasGroup in place of the default UIMultiNumber7.
		Number( "GainScore", root2d, 0, 0, typeof( UIFadeNumber ), typeof( CanvasGroup ) );

		var root3d = Make( "UIRoot3D", null, Vector3.zero ).transform;
		var wedges = Make( "Wedges", root3d, Vector3.zero ).transform;
		for( int i = 0; i < 5; i++ ) {
			// Children alternate Wedge0i and BlobShadow0i for i from 0 to 4.
			Make( "Wedge0" + i, wedges, Vector3.zero, typeof( MeshRenderer ) );
			Make( "BlobShadow0" + i, wedges, Vector3.zero, typeof( MeshRenderer ) );
		}
		Make( "HamBlobShadow", root3d, Vector3.zero, typeof( MeshRenderer ) );

		// The board is another full-screen canvas, so x 110 is screen x 430.
		var board = Canvas( "ScoreBoard" ).transform;
		// The scores at 0.6 scale, right of the minus sign: four 91-pixel digits end at x 621.
		void Score( string name, float y ) { Number( name, board, 110, y ).transform.localScale = Vector3.one * 0.6f; }
		Img( "Apple", board, -200, 300 );
		Number( "AppleNum", board, -50, 300 );
		Score( "AppleScore", 300 );
		var hamNum = Img( "HamNum", board, -250, 150, 0 );
		for( int i = 0; i < 5; i++ ) Img( "Ham0" + i, hamNum.transform, i * 50, 0, 48 );
		Img( "HumMinus", board, 60, 150, 32 );
		Score( "HamScore", 150 );
		Img( "Star", board, -200, 0 );
		Score( "StarScore", 0 );
		Score( "TotalScore", -150 );
		// UnityEngine.UI.Button is written out because inside this class Button names the helper
		// method.
		var tweet = UI( "TweetButton", board, 0, -300, 240, 100, typeof( Image ), typeof( UnityEngine.UI.Button ) );
		tweet.GetComponent<Image>().sprite = Sprite.Blank( "TweetButton", 240, 100 );
		tweet.GetComponent<UnityEngine.UI.Button>().onClick.AddListener( ui.tweetScore );
	}

	/// <summary>A number widget with its seven digit images NumD0..NumD6.</summary>
	static GameObject Number( string name, Transform parent, float x, float y, params Type[] components )
	{
		// Components that are passed in replace UIMultiNumber7 rather than join it; the seven
		// 91-pixel digit images all start at the widget's centre.
		var go = UI( name, parent, x, y, 100, 100, components.Length > 0 ? components : new[] { typeof( UIMultiNumber7 ) } );
		for( int i = 0; i < 7; i++ ) Img( "NumD" + i, go.transform, 0, 0, 91 );
		return go;
	}
}
