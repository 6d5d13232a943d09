/*
 * Parses Facebook Graph API replies with Facebook.MiniJSON. Malformed or unexpected replies give
 * an empty profile, or null for the list and picture readers.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Facebook.MiniJSON;

/// <summary>
/// Facebook Graph API 回應的解析工具
/// </summary>
public static class Util
{
	public static string GetPictureURL(string facebookID, int width, int height)
	{
		// The path asks for redirect=false; DeserializePictureURLString reads the url inside the
		// reply's data object.
		return string.Format("/{0}/picture?width={1}&height={2}&redirect=false", facebookID, width, height);
	}

	public static Dictionary<string, string> DeserializeJSONProfile(string response)
	{
		var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
		var profile = new Dictionary<string, string>();
		if (responseObject == null)
			return profile;
		foreach (var pair in responseObject) {
			// Only scalar values are kept; MiniJSON gives numbers as long or double, and nested
			// objects or arrays are dropped, e.g. {"id":"7","n":3,"x":{}} keeps id "7" and n "3".
			if (pair.Value is string || pair.Value is long || pair.Value is double || pair.Value is bool)
				profile[pair.Key] = pair.Value.ToString();
		}
		return profile;
	}

	public static List<object> DeserializeJSONFriendsNotInApp(string response)
	{
		return DeserializeDataList(response, "invitable_friends");
	}

	public static List<object> DeserializeJSONFriendsInApp(string response)
	{
		return DeserializeDataList(response, "friends");
	}

	public static string DeserializePictureURLString(string response)
	{
		var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
		object data;
		if (responseObject == null || !responseObject.TryGetValue("data", out data))
			return null;
		var picture = data as Dictionary<string, object>;
		object url;
		return picture != null && picture.TryGetValue("url", out url) ? url as string : null;
	}

	/// <summary>
	/// 以 Dictionary 的 Key 對應欄位名稱，填入物件。
	/// </summary>
	public static T toObject<T>(T target, Dictionary<string, object> data)
	{
		// Round-trips through JSON text so Newtonsoft fills the existing target's members by key;
		// the same instance is returned.
		JsonConvert.PopulateObject(JsonConvert.SerializeObject(data), target);
		return target;
	}

	static List<object> DeserializeDataList(string response, string key)
	{
		var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
		object friends;
		if (responseObject == null || !responseObject.TryGetValue(key, out friends))
			return null;
		var friendsObject = friends as Dictionary<string, object>;
		object list;
		if (friendsObject == null || !friendsObject.TryGetValue("data", out list))
			return null;
		return list as List<object>;
	}
}
