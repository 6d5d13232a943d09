using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;

public static class DataUtility
{
	/// <summary>
	/// 以 XML 內容還原物件。
	/// </summary>
	public static T DeserializeObject<T>(string xml)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringReader reader = new StringReader(xml))
			return (T)serializer.Deserialize(reader);
	}

	/// <summary>
	/// 以 Json 解析出的 Dictionary 建立物件，欄位名稱對應 Key。
	/// </summary>
	public static T CreateObject<T>(Dictionary<string, object> data)
	{
		return JObject.FromObject(data).ToObject<T>();
	}
}
