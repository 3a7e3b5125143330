/*
 * Extension methods: Transform setters that change one coordinate of position or localPosition, a
 * colour copy with a new alpha, component-wise Vector2 scaling, and shortcuts for parsing and
 * formatting strings.
 */
using UnityEngine;

public static class TransformExtension{
	// いちいち new Vector3(t.position.x,y,z) のように書くのが面倒だからやる。
	// 用途： position操作。transform.setX(x) などでできるようにする
	public static void setX(this Transform t,float x){
		Vector3 p = t.position;
		p.x = x;
		t.position = p;
	}
	public static void setY(this Transform t,float y){
		Vector3 p = t.position;
		p.y = y;
		t.position = p;
	}
	public static void setZ(this Transform t,float z){
		Vector3 p = t.position;
		p.z = z;
		t.position = p;
	}
	
	// localPosition版
	public static void setLocalX(this Transform t,float x){
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}
	public static void setLocalY(this Transform t,float y){
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}
	public static void setLocalZ(this Transform t,float z){
		Vector3 p = t.localPosition;
		p.z = z;
		t.localPosition = p;
	}
	public static Type GetComponentSafe<Type>(this Transform t,string gameobject_name) where Type:Component{
		return Util.GetComponentSafe<Type>(t,gameobject_name);
	}
}

public static class ColorExtension{
	public static Color getWithAlpha(this Color c,float a){
		c.a = a;
		return c;
	}
}

public static class Vector2Extension{
	/// <summary>
	/// Multiplies component by component, so (2,3) times (4,5) gives (8,15).
	/// </summary>
	public static Vector2 MultiplyRatio(this Vector2 f,Vec2Int r){
		return new Vector2(f.x*r.x,f.y*r.y);
	}
	public static Vector2 MultiplyRatio(this Vector2 f,Vector2 r){
		return new Vector2(f.x*r.x,f.y*r.y);
	}
}

public static class StringExtension{
	/// <summary>
	/// Returns 0 when the text does not parse.
	/// </summary>
	public static int ParseToInt(this string buf){
		int temp;
		return int.TryParse(buf,out temp)? temp: 0;
	}
	public static string FormatWith(this string format,params object[] values){
		return string.Format(format,values);
	}
}
