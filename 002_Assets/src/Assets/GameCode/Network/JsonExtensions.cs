/*
 * Serializes a string-keyed dictionary to JSON text through MiniJSON.
 */
using System.Collections.Generic;

public static class JsonExtensions {
    public static string ToJson(this Dictionary<string, object> dictionary) {
        return MiniJSON.Json.Serialize(dictionary);
    }
}
