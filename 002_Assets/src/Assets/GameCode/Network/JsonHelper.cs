/*
 * Holds one reply's fields as a dictionary that is never null: the dictionary constructor takes a
 * map as is, the object constructor first parses a string with MiniJSON, and anything that isn't a
 * map becomes empty.
 */
using System.Collections.Generic;

/// <summary>
/// 包裝一筆伺服器回應的 Json 物件
/// </summary>
public class JsonHelper {
    public Dictionary<string, object> ContentDictionary { get; private set; }

    public JsonHelper(Dictionary<string, object> content) {
        ContentDictionary = content ?? new Dictionary<string, object>();
    }

    public JsonHelper(object content) {
        string json = content as string;
        if (json != null)
            content = MiniJSON.Json.Deserialize(json);
        ContentDictionary = content as Dictionary<string, object> ?? new Dictionary<string, object>();
    }

    /// <summary>
    /// 取得欄位值，沒有此欄位時傳回 null。
    /// </summary>
    public object this[string key] {
        get {
            object value;
            // A null key returns null instead of throwing.
            return key != null && ContentDictionary.TryGetValue(key, out value) ? value : null;
        }
    }
}
