/*
 * Lazily created singleton that loads data tables from JSON text resources and serves lookups by
 * table kind. CommonFunction.RetrieveEnum maps each EnumDataTables value to an EnumClassValue that
 * gives a file name and a class type. Loading reads "Json/" plus that file name through
 * ResourceCenter and hands the text to LoadIntoTable, which picks the key field for the table and
 * passes parsing to the base class. The static lookup methods resolve the class type the same way
 * and then route through Instance.
 */
using System;
using System.Collections.Generic;

public class DataTableManager : DataTableManagerBasic
{
	static DataTableManager _instance;

	public static DataTableManager Instance {
		get {
			if (_instance == null)
				_instance = new DataTableManager ();
			return _instance;
		}
	}

	DataTableManager ()
	{
		// One read-state slot per EnumDataTables value, sized from the enum's member count.
		DataState = new ReadDataState[Enum.GetValues (typeof(EnumDataTables)).Length];
	}

	~DataTableManager ()
	{        
		// Clears the static reference when the object is finalized, so the next Instance access
		// builds a new manager.
		_instance = null;
	}

	/// <summary>
	/// 初始化，加載資料表。
	/// </summary>
	public void LoadTable ()
	{
		EnumClassValue enumClassValue;
		string text;
		//加載所有資料那表
		foreach (EnumDataTables ec in Enum.GetValues(typeof(EnumDataTables))) {

			enumClassValue = CommonFunction.RetrieveEnum<EnumClassValue> (ec);
			// Tables whose metadata has no file name are skipped rather than loaded.
			if (!string.IsNullOrEmpty (enumClassValue.FileName)) {
				text = ResourceCenter.LoadText ("Json/" + enumClassValue.FileName);
				LoadIntoTable (ec, text);
			}
		}
	}

	public void ReloadData (EnumDataTables dataTables)
	{
		EnumClassValue enumClassValue = CommonFunction.RetrieveEnum<EnumClassValue> (dataTables);
		if (enumClassValue == null || enumClassValue.ClassType == null)
			return;

		if (!string.IsNullOrEmpty (enumClassValue.FileName)) {
			string text = ResourceCenter.LoadText ("Json/" + enumClassValue.FileName);
			// The cached table for this class type is dropped first, so LoadIntoTable rebuilds it
			// from the newly read text.
			_dataDictionary.Remove (enumClassValue.ClassType);
			LoadIntoTable (dataTables, text);
		}
	}

	public void ReloadAllData ()
	{
		foreach (EnumDataTables ec in Enum.GetValues(typeof(EnumDataTables))) {
			ReloadData (ec);
		}
	}

	/// <summary>
	/// 設定檔載入出錯，設定為出錯狀態。
	/// </summary>
	/// <param name="tableKind">Table kind.</param>
	public void LoadTableError (EnumDataTables tableKind)
	{
		base.LoadTableError ((int)tableKind);
	}

	/// <summary>
	/// 設定資料表檔案狀態。
	/// </summary>
	/// <param name="tableKind"> 資料表類型</param>
	/// <param name="state"> 讀取資料表的狀態.</param>
	void SetFileState (EnumDataTables tableKind, ReadDataState state)
	{
		base.SetFileState ((int)tableKind, state);
	}

	/// <summary>
	/// 將資料表，解析並加入Dictionary。
	/// </summary>
	/// <param name="tableKind"> 資料表名稱.</param>
	/// <param name="content"> 資料表內容.</param>
	void LoadIntoTable (EnumDataTables tableKind, string content)
	{
		EnumClassValue enumClassValue = CommonFunction.RetrieveEnum<EnumClassValue> (tableKind);
		if (enumClassValue.ClassType == null)
			return;

		// The string argument names the field used as each row's key. Most tables key on ID, while
		// Strengthen, LV, Mob/MobDebut and Constant use their own field names. RandomBox is loaded
		// as grouped data, and String goes through ProcessStringData.
		switch (tableKind) {
		case EnumDataTables.String:
			ProcessStringData (content);
			break;
		case EnumDataTables.Strengthen:
			LoadData (enumClassValue.ClassType, "StrongLv", content);
			break;
		case EnumDataTables.LV:
			LoadData (enumClassValue.ClassType, "lv", content);
			break;
		case EnumDataTables.Mob:
		case EnumDataTables.MobDebut:
			LoadData (enumClassValue.ClassType, "MobID", content);
			break;
		case EnumDataTables.RandomBox:
			LoadGroupData (enumClassValue.ClassType, "ID", content);
            break;
        case EnumDataTables.Constant:
            LoadData(enumClassValue.ClassType, "ConstantNumber", content);
            break;
        default:
			LoadData (enumClassValue.ClassType, "ID", content);
			break;
		}
	}

	/// <summary>
	/// 獲得資料表中，以Key值取得相對應的資料。
	/// </summary>
	/// <param name="tableKind"> The table kind.</param>
	/// <param name="key"> The key.</param>
	public static object GetData (EnumDataTables tableKind, object key)
	{
		EnumClassValue enumClassValue = CommonFunction.RetrieveEnum<EnumClassValue> (tableKind);
		// Table kinds without a class type give null rather than reaching the instance lookup.
		if (enumClassValue.ClassType == null)
			return null;
		return Instance.GetData (enumClassValue.ClassType, key);
	}

	/// <summary>
	/// 檢查資料表中是否含有Key值對應的資料。
	/// </summary> <returns><c>true</c>, if data was containsed, <c>false</c> otherwise.</returns>
	/// <param name="tableKind"> The table kind.</param>
	/// <param name="key"> The key.</param>
	public static bool ContainData (EnumDataTables tableKind, object key)
	{
		EnumClassValue enumClassValue = CommonFunction.RetrieveEnum<EnumClassValue> (tableKind);
		if (enumClassValue.ClassType == null)
			return false;
		return Instance.ContainData (enumClassValue.ClassType, key);
	}

	/// <summary>
	/// 以ID取得字串。
	/// </summary>
	/// <returns>The string.</returns>
	public static string GetString (ushort id)
	{
		return Instance.GetString_Instance (id);
	}

	public static string GetString (int id)
	{
		return Instance.GetString_Instance (id);
	}

	public static string GetString (YesNoOption option)
	{
		// The option's integer value indexes StringIdConst.YesNoStringIdList to find the string
		// id.
		return Instance.GetString_Instance (StringIdConst.YesNoStringIdList [(int)option]);
	}

	public static CharacterData GetCharacterData (ushort id)
	{
		// The as cast gives null if the stored row is not a CharacterData.
		return GetData (EnumDataTables.Character, id) as CharacterData;
	}

	public static IList<object> GetAllDataOfOneType (EnumDataTables tableKind)
	{
		EnumClassValue enumClassValue = CommonFunction.RetrieveEnum<EnumClassValue> (tableKind);
		if (enumClassValue.ClassType == null)
			return null;
		return Instance.GetAllDataOfOneType (enumClassValue.ClassType);
	}

    public static int GetConstantValue(ushort constID)
    {
        // Reads the Numerical field of the Constant row keyed by constID.
        return (GetData(EnumDataTables.Constant, constID) as ConstantData).Numerical;
    }
}
