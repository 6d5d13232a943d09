// Stand-in for LitJson (JsonMapper, JsonData, JsonWriter, IJsonWrapper): parsing handed on to System.Text.Json.
// Global namespace, beside the project's Assets/Plugins/LitJson/JsonTypes.cs whose delegates name JsonWriter and IJsonWrapper.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace LitJson
{
    // Callers import the namespace; the types stand where JsonTypes.cs finds them.
}

public interface IJsonWrapper
{
}

public class JsonWriter
{
}

public class JsonData : IJsonWrapper
{
    private JsonNode m_node;

    internal JsonData(JsonNode node)
    {
        m_node = node;
    }

    public JsonData this[string propName]
    {
        get
        {
            JsonNode node;
            if (!m_node.AsObject().TryGetPropertyValue(propName, out node))
                throw new KeyNotFoundException(propName);
            return node == null ? null : new JsonData(node);
        }
    }

    public static explicit operator string(JsonData data)
    {
        return data.m_node.GetValue<string>();
    }
}

public class JsonMapper
{
    public static JsonData ToObject(string json)
    {
        JsonNode node = JsonNode.Parse(json);
        return node == null ? null : new JsonData(node);
    }
}
