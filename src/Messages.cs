/*
 * Loads a CSV of translated texts into a static id-to-text table and returns texts by id,
 * optionally with numbered placeholders filled in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Messages {

	// base
	static Dictionary<int,string> mMessages = new Dictionary<int, string>();

	public static void LoadMessages(ELanguage lang){
		loadEachMessage(lang,"Message00");
	}

	private static void loadEachMessage(ELanguage lang,string path){
		var csv   = Resources.Load(path) as TextAsset;
		var lines = csv.text.Split('\n').ToList();
		lines.RemoveAt(0);
		lines.RemoveAt(0);

		// Column 0 holds the id, so the language with int value 0 reads column 1.
		int langIndex = (int)lang+1;
		foreach ( var line in lines ){
			// '@' becomes a newline before the split, and '*' becomes a comma after it, since
			// commas separate the cells.
			var cell = line.Replace("@","\n").Split(',').ToList();
			if ( cell.Count < 3 || cell[0] == string.Empty ){
				continue;
			}
			// Dictionary.Add throws on a repeated id.
			mMessages.Add(Util.SmartParse(cell[0]),cell[langIndex].Replace("*",","));
		}
	}

	// メッセージを取得
	public static string GetMessage(int id){
		if ( messageCheck(id) ){
			return string.Empty;
		}
		return mMessages[id];
	}

	// 置換は配列
	public static string GetReplacedMessage(int id,params string[] texts){
		var base_message = GetMessage(id);

		for ( int i = 0,i_max = texts.Length; i < i_max; i++ ){
			base_message = base_message.Replace( string.Format("#{0}#",i), texts[i] );
		}

		return  base_message;
	}

	// メッセージが存在しなければ警告を出して true を返す
	private static bool messageCheck(int id){
		if ( !mMessages.ContainsKey(id) ){
			DebugEngine.WARNING(false,"[UIMessages] message id "+id+" is not found. ");
			return true;
		}
		return false;
	}

}
