/*
 * Turns JSON array tables into typed rows with Newtonsoft, indexes them per data class by one key
 * member, and serves lookups. LoadData keeps one row per key, LoadGroupData a List<object> per
 * key; GetData, ContainData and GetString_Instance normalize the query key the same way as the
 * stored keys, and DataState records per-table read status.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// 資料表的共用存取：將 Json 資料列解析為資料類別，並以指定欄位為 Key 建立索引。
/// 整數型別的 Key 一律轉為 long，因此 int、byte、ushort 查詢結果相同。
/// </summary>
public class DataTableManagerBasic
{
	/// <summary>
	/// 各資料表的讀取狀態（以資料表編號為索引）
	/// </summary>
	public ReadDataState[] DataState;

	/// <summary>
	/// 資料類別 → (Key → 資料列；群組資料表為 List&lt;object&gt;)
	/// </summary>
	protected IDictionary<Type, Dictionary<object, object>> _dataDictionary = new Dictionary<Type, Dictionary<object, object>>();

	protected void LoadTableError(int tableIndex)
	{
		SetFileState(tableIndex, ReadDataState.ReadError);
	}

	protected void SetFileState(int tableIndex, ReadDataState state)
	{
		// A null DataState or out-of-range index is ignored.
		if (DataState != null && tableIndex >= 0 && tableIndex < DataState.Length)
			DataState[tableIndex] = state;
	}

	/// <summary>
	/// 解析資料表，每個 Key 對應一筆資料。
	/// </summary>
	protected void LoadData(Type cls, string keyField, string json)
	{
		var table = new Dictionary<object, object>();
		foreach (object row in ParseRows(cls, json))
			table[NormalizeKey(GetMemberValue(row, keyField))] = row;
		// Replaces any earlier table of this class wholesale.
		_dataDictionary[cls] = table;
	}

	/// <summary>
	/// 解析資料表，相同 Key 的資料列放在同一個 List&lt;object&gt;。
	/// </summary>
	protected void LoadGroupData(Type cls, string keyField, string json)
	{
		var table = new Dictionary<object, object>();
		foreach (object row in ParseRows(cls, json)) {
			object key = NormalizeKey(GetMemberValue(row, keyField));
			object group;
			if (!table.TryGetValue(key, out group))
				table[key] = group = new List<object>();
			((List<object>)group).Add(row);
		}
		_dataDictionary[cls] = table;
	}

	protected void ProcessStringData(string json)
	{
		LoadData(typeof(StringData), "ID", json);
	}

	public object GetData(Type cls, object key)
	{
		Dictionary<object, object> table;
		object data;
		if (cls == null || key == null || !_dataDictionary.TryGetValue(cls, out table))
			return null;
		// For a group table the result is the whole List<object>, not one row.
		return table.TryGetValue(NormalizeKey(key), out data) ? data : null;
	}

	public bool ContainData(Type cls, object key)
	{
		return GetData(cls, key) != null;
	}

	public string GetString_Instance(ushort id)
	{
		// Example: id 12 becomes int 12, then long 12, matching a row whose ID was stored as
		// ushort 12.
		return GetString_Instance((int)id);
	}

	/// <summary>
	/// 以 ID 取得目前語系（StringData.LanguageSettingIndex）的字串，沒有此 ID 時傳回空字串。
	/// </summary>
	public string GetString_Instance(int id)
	{
		StringData data = GetData(typeof(StringData), id) as StringData;
		return data != null ? data.GetText(StringData.LanguageSettingIndex) : string.Empty;
	}

	/// <summary>
	/// 依讀入順序傳回某資料表的所有資料列。
	/// </summary>
	public IList<object> GetAllDataOfOneType(Type cls)
	{
		var result = new List<object>();
		Dictionary<object, object> table;
		if (cls == null || !_dataDictionary.TryGetValue(cls, out table))
			return result;
		// Group lists are flattened into the result one row at a time.
		foreach (object data in table.Values) {
			List<object> group = data as List<object>;
			if (group != null)
				result.AddRange(group);
			else
				result.Add(data);
		}
		return result;
	}

	static List<object> ParseRows(Type cls, string json)
	{
		if (string.IsNullOrEmpty(json))
			throw new ArgumentException("No content for table " + cls.Name);
		var rows = new List<object>();
		foreach (JToken token in JArray.Parse(json))
			rows.Add(token.ToObject(cls));
		return rows;
	}

	static object GetMemberValue(object row, string name)
	{
		// Public fields are tried before properties; when neither exists, MissingMemberException
		// is thrown.
		var field = row.GetType().GetField(name);
		if (field != null)
			return field.GetValue(row);
		var property = row.GetType().GetProperty(name);
		if (property != null)
			return property.GetValue(row, null);
		throw new MissingMemberException(row.GetType().Name, name);
	}

	static object NormalizeKey(object key)
	{
		// Strings and other non-integer keys are stored as they are.
		switch (Type.GetTypeCode(key.GetType())) {
		case TypeCode.SByte:
		case TypeCode.Byte:
		case TypeCode.Int16:
		case TypeCode.UInt16:
		case TypeCode.Int32:
		case TypeCode.UInt32:
		case TypeCode.Int64:
		case TypeCode.UInt64:
			return Convert.ToInt64(key);
		default:
			return key;
		}
	}
}
