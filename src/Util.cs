/*
 * Static helpers with no state of their own: wrap-around counters and clamped ratios, small
 * geometry and projectile math, line counting and truncation of strings, name-based lookup and
 * instantiation of Unity objects, HSV and hex colours, time formatting, random rolls and a
 * coroutine that deactivates an object after a delay.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;


public class Util {

	/*
	 * basic functions
	 */
	// 値を増減させてループさせる
	public static int Increment(int _base, int _max, int _min = 0){
		if ( ++_base >= _max ){
			_base = _min;
		}
		return _base;
	}
	/// <summary>
	/// Wraps to _max-1 when it falls below _min, so Decrement(0,5) gives 4.
	/// </summary>
	public static int Decrement(int _base, int _max, int _min = 0){
		if ( --_base < _min ){
			_base = _max-1;
		}
		return _base;
	}

	// 増減を0～1～0とループさせる
	public static float TurnBack01(float val){
		return (val> 1.0f)? 2.0f-val: val;
	}
	/// <summary>
	/// Half of max maps to the peak: now=3 and max=4 give 1.5, which is folded to 0.5.
	/// </summary>
	public static float TurnBack01(float now,float max){
		float val = now*2.0f/max;
		return (val> 1.0f)? 2.0f-val: val;
	}

	// 値をループさせる
	public static int Repeat(int now, int max){
		if ( max <= 0 ){
			return max;
		}
		if ( now < 0 ){
			for ( ; now < 0; now += max );
		} else
		if ( now >= max ){
			for ( ; now >= max; now -= max );
		}
		return now;
	}
	public static float Repeat(float now, float max){
		if ( max <= 0 ){
			return max;
		}
		if ( now < 0 ){
			for ( ; now < 0; now += max );
		} else
		if ( now >= max ){
			for ( ; now >= max; now -= max );
		}
		return now;
	}

	// 桁数を取得
	public static int Digit(int num) {
		if ( num == 0 ){
			return 1;
		}
		return (int)Mathf.Log10(num) + 1;
	}
	
	// 2乗
	public static float Pow2(float val) {
		return val*val;
	}
	// 3乗
	public static float Pow3(float val) {
		return val*val*val;
	}
	// 距離
	public static float SqrMagnitude(float val,float val2) {
		return Pow2(val)+Pow2(val2);
	}

	// Xの固定ベクトル
	public static Vector3 getFixedX( Vector3 vec, float x ){
		vec.x = x;
		return vec;
	}
	
	// Yの固定ベクトル
	public static Vector3 getFixedY( Vector3 vec, float y ){
		vec.y = y;
		return vec;
	}
	
	// Zの固定ベクトル
	public static Vector3 getFixedZ( Vector3 vec, float z ){
		vec.z = z;
		return vec;
	}
	
	// 振動を上手く消す関数…らしいが、よく分からないまま使っている
	public static float Noise1F(float val) {
		if ( val<0.01f || val>0.99f ){
			return UnityEngine.Random.Range(0f, 1f);
		} 
		else if(val<0.5f) {
			return val + (2*val*val);
		}
		else {
			return val - (2*(1-val)*(1-val));
		}
	}

	// 行数を返す
	public static int CountLines(string str){
		int num = 0;
		for ( int i = 0, i_max = str.Length; i < i_max; i++ ){
			if ( str[i] == '\n' ){
				num++;
			}
		}
		return num+1;
	}
	/// <summary>
	/// A wrapped line is counted whenever the running count passes sentence_max; the character that
	/// wraps starts the new line's count at one, and a newline restarts it at zero.
	/// </summary>
	public static int CountLines(string str,int sentence_max){
		int num = 0;
		int count = 0;
		for ( int i = 0, i_max = str.Length; i < i_max; i++ ){
			if ( ++count > sentence_max ){
				count = 1;
				num++;
			} else
			if ( str[i] == '\n' ){
				count = 0;
				num++;
			}

		}
		return num+1;
	}

	// 文字数を制限し、超えた場合は "..." を付ける
	public static string GetLimitedString(string str,int limit){
		if ( str.Length > limit ){
			return str.Substring(0,limit)+"...";
		}
		return str;
	}

	/*
	 * Unity系の処理
	 */
	public static Type GetComponentSafe<Type>(string gameobject_name) where Type:Component {
		GameObject obj = GameObject.Find(gameobject_name);
		if ( !obj ){
			UnityEngine.Debug.Log(":::WARNING::: [GetComponentSafe] Object '"+gameobject_name+"' is not found.");
			return (Type)null;
		}
	    return obj.GetComponent<Type>();
	}
	public static Type GetComponentSafe<Type>(Transform parent, string gameobject_name) where Type:Component {
	    Transform obj = parent.Find(gameobject_name);
		if ( !obj ){
			UnityEngine.Debug.Log("[GetComponentSafe] Object '"+gameobject_name+"' is not found.");
			return (Type)null;
		}
	    return obj.GetComponent<Type>();
	}

	// 親を指定して Instantiate() する際に、SetParent() 後にするべき処理をまとめたもの。
	public static GameObject InstantiateEX(UnityEngine.Object prefab,Transform parent,Vector3 localposition){
		GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
		Transform t = obj.transform;
		t.SetParent(parent);
		t.localPosition = localposition;
		return obj;
	}

	/*
	 * ゲーム内設定系
	 */

	//::::::::::::::::::::::::::::::::
	// DontDestroyOnLoad() オブジェクト内のコンポーネントを取得
	public static Type GetPermanent<Type>(string gameobject_name, GameObject prefab, bool dont_destroy=true) where Type:Component {
		GameObject obj = GameObject.Find(gameobject_name);
		if ( obj == null ){
			obj = UnityEngine.Object.Instantiate(prefab);
			obj.name = gameobject_name;
			if ( dont_destroy ){
				UnityEngine.Object.DontDestroyOnLoad(obj);
			}
		}
	    return obj.GetComponent<Type>();
	}

	// Enum から Dictionary を作成する
	public static Dictionary<string,EnumType> CreateEnumDictionary<EnumType>(){
		return Enum.GetValues(typeof(EnumType))
		.Cast<EnumType>()
		.ToDictionary(t => t.ToString(), t => t);
	}

	
	/*
	 * 汎用系の処理
	 */

	//::::::::::::::::::::::::::::::::
	// now/max 間の比率。0～1で返す
	public static float GetRatio(float now, float begin, float end) {
		float ratio = (now - begin) / (end - begin);
		return ratio<=0f?0f:(ratio>=1.0f?1.0f:ratio);
	}
	public static float GetRatio(float now, float max) {
		float ratio = now / max;
		return ratio<=0f?0f:(ratio>=1.0f?1.0f:ratio);
	}
	// Raw は0～1に丸めない値。0～... で返す
	public static float GetRatioRaw(float now, float begin, float end) {
		return (now - begin) / (end - begin);
	}

	// src/dest と now/max との比率を返す
	public static float ConvertRatio(float src,float dest,float now,float begin, float end) {
		return GetRatio(now,begin,end) * (dest - src) + src;
	}

	// max で割ったあまり
	public static float GetRepeatRatio(float now, float max){
		return (now % max) / max;
	}

	// Parse (.Parse()) ができない場合でも何かしらの値を返す
	public static int SmartParse(string str){
		int result;
		if ( int.TryParse(str,out result) ){
			return result;
		}
		return 0;
	}
	public static float SmartParseFloat(string str){
		float result;
		if ( float.TryParse(str,out result) ){
			return result;
		}
		return 0f;
	}

	// 線形補間のClampがない版
	public static float LerpNoClamp(float from,float to,float t){
	    return (to-from)*t+from;
	}

	//::::::::::::::::::::::::::::::::::::::::
	// 最短点を求める
	public static Vector3 calcNearestPointOnLine(Vector3 begin, Vector3 end, Vector3 point) {
	    var line = end - begin;
	    if (line.sqrMagnitude == 0) {
	        return begin;   
	    }
	    var v = point - begin;
	    var d = (line.x*v.x + line.y*v.y + line.z*v.z) / line.sqrMagnitude;
	    if (d < 0.0f) {
	        return begin;   
	    }
	    if (d > 1.0f) {
	        return end;   
	    }
	    return (1.0f - d) * begin + d * end;
	}
	// 最近点の距離を求める
	public static float calcLine2PointLength(Vector3 begin, Vector3 end, Vector3 point) {
	    var p = calcNearestPointOnLine(begin, end, point);
	    return (point - p).magnitude;
	}
	// 放物線の高さを計算する（微妙）
	public static float calcParabolicY(float src,float angle,float distance,float power) {
		return Mathf.Max( distance * Mathf.Tan(angle) - -Physics.gravity.y/2 * Pow2(distance/(power * Mathf.Cos(angle))) ,0) + src;
	}
	/// <summary>
	/// 4·h·t·(1-t) is 0 at t=0 and t=1 and reaches max_height at t=0.5.
	/// </summary>
	public static float calcParabolicY(float max_height, float time) {
		return time * (1.0f-time) * (max_height * 4);
	}

	// HSV に色を変換
	public static Color GetHSVColor(float h, float s, float v){
		Color color = new Color(v,v,v);
		if ( s>0 ){
			h *= 6.0f;
			int i = Mathf.FloorToInt(h);
			float f = h-i;
			float m = v*(1.0f-s);
			float n = v*(1.0f-f*s);
			float k = v*(1.0f+f*s-s);

			switch(i){
				case 0:
				case 6:
					color.g=k;color.b=m;
					break;   
				case 1:
					color.r=n;color.b=m;
					break;   
				case 2:
					color.r=m;color.b=k;
					break;   
				case 3:
					color.r=m;color.g=n;
					break;   
				case 4:
					color.r=k;color.g=m;
					break;   
				case 5:
					color.g=m;color.b=n;
					break;
				default:
					break;
			}
		}
		return color;
	}
	public static Color GetHSVColor(ColorHSV hsv){
		return GetHSVColor(hsv.h,hsv.s,hsv.v);
	}

	//
	// RGB値(255)からColorを取得（Aはオプション値1.0(255)）
	public static Color getColor255(int r,int g,int b,int a = 255){
		return new Color(
			r/255.0f,
			g/255.0f,
			b/255.0f,
			a/255.0f
		);
	}

	//
	// 0xRRGGBB から Color を取得
	public static Color getColor16(int rgb,int a = 255){
		return getColor255(
			((rgb>>16)&0xFF),
			((rgb>>8)&0xFF),
			(rgb&0xFF),
			a
		);
	}

	
	//
	// 中心の座標とそのサイズからRectを設定（Scroll View のMask設定等に便利）
	public static Rect GetRect(Vector2 center,Vector2 size){
		return new Rect(
			center-size/2,
			size
		);
	}

	//
	// 数字を時間にフォーマットする時
	public static string FormatToHour(long rawtime){
		return string.Format("{0:00}:{1:00}:{2:00}"
			,rawtime/3600
			,rawtime%3600/60
			,rawtime%60
		);
	}
	
	// 現在の時間を取得する
	public static long GetCurrentRawTime(){
		// Uses the local clock (DateTime.Now), not UTC.
		return (long)(DateTime.Now - new DateTime(1970,1,1,0,0,0,0)).TotalSeconds;
	}

	//
	// 確率でTRUEを返す。自由に設定可能
	public static bool ODDS100(int num){
		return UnityEngine.Random.Range(0,100) < num;
	}
	// ランダムで0/1する
	public static bool RAND01(){
		return UnityEngine.Random.Range(0,2)==0;
	}
	// ランダムで0/1する
	public static int RANDSIGN(){
		return UnityEngine.Random.Range(0,2)==0?-1:1;
	}

	//
	// 円がなんか当たってるか
	public static bool HitTest(Vector2 center,float radius,Vector2 point){
		return (center-point).sqrMagnitude < Pow2(radius);
	}

	/*
	 * Coroutine
	 */
	public static IEnumerator delayDisable(GameObject obj,float sec){
		yield return new WaitForSeconds(sec);
		obj.SetActive(false);
	}
}
