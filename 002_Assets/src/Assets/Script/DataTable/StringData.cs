/// <summary>
/// 字串表（String_C）的資料列，Text 依 LanguageDisplayIndex 順序存放各語系文字
/// </summary>
public class StringData
{
	/// <summary>
	/// Values are positions in Text.
	/// </summary>
	public enum LanguageDisplayIndex
	{
		TraditionalChinese = 0,
		Engilsh = 1,
		Thai = 2,
	}

	public enum ItemBorderDisplayLevel
	{
		None,
		Common,
	}

	public enum TreasureBorderDisplayLevel
	{
		None,
	}

	public enum BackPackTypeIndex
	{
		HighSprint = 0,
		RelayWhip = 1,
	}

	/// <summary>
	/// 目前選用的語系
	/// </summary>
	public static int LanguageSettingIndex = (int)LanguageDisplayIndex.TraditionalChinese;

	/// <summary>
	/// Lookup key: ProcessStringData indexes rows by this field.
	/// </summary>
	public ushort ID;
	public string[] Text;

	/// <summary>
	/// 取得指定語系的文字，該語系沒有欄位時用第一個語系。
	/// </summary>
	public string GetText(int languageIndex)
	{
		// Missing or empty Text gives an empty string.
		if (Text == null || Text.Length == 0)
			return string.Empty;
		if (languageIndex >= 0 && languageIndex < Text.Length && Text[languageIndex] != null)
			return Text[languageIndex];
		// Example: Text {"A", null} with index 1 or 5 gives "A"; a null first entry gives an empty
		// string.
		return Text[0] ?? string.Empty;
	}
}
