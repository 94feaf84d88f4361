/*
 * Holds the player's progress and settings. It keeps lists of cleared, skipped and read-kanban
 * stage ids, papyrus entries as name:index strings, store item flags, the language and novel read
 * counts. The query methods test membership in those lists. MakeNamedSave fills a fresh save from
 * a JSON resource; if the file is missing or is not an object, it logs an error and returns an
 * empty save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveData {
	public DateTime mTimeStamp;
	public eLanguage mLanguage;
	public Dictionary<string, int> mNovelPathReadCounts = new Dictionary<string, int>();
	public Settings mSettings = new Settings();

	List<string> mClearStages = new List<string>();
	List<string> mSkipStages = new List<string>();
	List<string> mReadKanbans = new List<string>();
	// "Ball:0" のように 名前:番号
	List<string> mPapyrus = new List<string>();
	/// <summary>
	/// The array holds one flag per eStoreItem value. Num is the count, so indexing with Num itself
	/// is out of range.
	/// </summary>
	bool[] mItems = new bool[(int)eStoreItem.Num];

	public bool HasItem( eStoreItem item ) {
		return mItems[(int)item];
	}

	public void EnableItem( eStoreItem item ) {
		mItems[(int)item] = true;
	}

	public void DisableItem( eStoreItem item ) {
		mItems[(int)item] = false;
	}

	public bool IsKanbanRead( string stage_id ) {
		return mReadKanbans.Contains(stage_id);
	}

	public string GetLanguageStr() {
		return MyLocalize.GetLangStr(mLanguage);
	}

	public bool IsClearLevel( string stage_id ) {
		return mClearStages.Contains(stage_id);
	}

	public bool IsClearLevel( int stage_idx ) {
		// The stage index is turned into an id through StageList, so an index out of range throws
		// there.
		return IsClearLevel(StageList.GetStageID(stage_idx));
	}

	public bool IsClearOrSkipped( string stage_id ) {
		return IsClearLevel(stage_id) || mSkipStages.Contains(stage_id);
	}

	public bool IsHasPapyrus( ePapyrusName name, int idx ) {
		return mPapyrus.Contains(PapyrusKey(name, idx));
	}

	/// <summary>
	/// Builds keys such as Ball:0. Both loading and IsHasPapyrus use this method, so the two
	/// formats match.
	/// </summary>
	static string PapyrusKey( ePapyrusName name, int idx ) {
		return name.ToString() + ":" + idx;
	}

	// デバッグ用のセーブパターン SaveData/<name>.json から作る
	public static SaveData MakeNamedSave( string name ) {
		SaveData save = new SaveData();
		TextAsset asset = Resources.Load<TextAsset>("SaveData/" + name);
		if ( asset == null ) {
			Debug.LogErrorFormat("Named save SaveData/{0} is not found.", name);
			return save;
		}

		var data = MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object>;
		if ( data == null ) {
			Debug.LogErrorFormat("Named save SaveData/{0} is not a JSON object.", name);
			return save;
		}

		save.mClearStages = ReadStrings(data, "Clear");
		save.mSkipStages = ReadStrings(data, "Skip");
		save.mReadKanbans = ReadStrings(data, "Kanban");

		foreach( object item in ReadList(data, "Papyrus") ) {
			// Each Papyrus entry must be an object with a name matching an ePapyrusName value and
			// a numeric idx; anything else throws.
			var papyrus = (Dictionary<string, object>)item;
			ePapyrusName papyrusName = (ePapyrusName)Enum.Parse(typeof(ePapyrusName), (string)papyrus["name"]);
			save.mPapyrus.Add(PapyrusKey(papyrusName, Convert.ToInt32(papyrus["idx"])));
		}

		foreach( string itemName in ReadStrings(data, "Items") ) {
			save.EnableItem((eStoreItem)Enum.Parse(typeof(eStoreItem), itemName));
		}
		return save;
	}

	static List<object> ReadList( Dictionary<string, object> data, string key ) {
		object value;
		if ( data.TryGetValue(key, out value) && value != null ) {
			// A key whose value is not an array makes this cast throw, while a missing or null key
			// gives an empty list.
			return (List<object>)value;
		}
		return new List<object>();
	}

	static List<string> ReadStrings( Dictionary<string, object> data, string key ) {
		List<string> result = new List<string>();
		foreach( object value in ReadList(data, key) ) {
			result.Add((string)value);
		}
		return result;
	}
}
