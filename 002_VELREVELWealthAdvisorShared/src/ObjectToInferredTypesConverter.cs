using System.Text.Json;
using System.Text.Json.Serialization;


namespace VELREVEL.WealthAdvisor.Shared;

/// <summary>
/// Custom converter for System.Text.Json (STJ) as STJ's deserialization default for object types is JsonElement so this converter converts object types to primitive types
/// for each nested custom class, we need to manually add a converter to the custom class to use this converter for each property of type object
/// </summary>
public class ObjectToInferredTypesConverter : JsonConverter<object>
{
    /// <summary>
    /// Maps each JSON token to a bool, long, double, DateTime, string, Dictionary or List instead
    /// of a JsonElement. Only ISO 8601 strings become DateTime; other strings stay as they are.
    /// </summary>
    public override object Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options) => reader.TokenType switch
    {
        JsonTokenType.True => true,
        JsonTokenType.False => false,
        JsonTokenType.Number when reader.TryGetInt64(out long l) => l,
        JsonTokenType.Number => reader.GetDouble(),
        JsonTokenType.String when reader.TryGetDateTime(out DateTime datetime) => datetime,
        JsonTokenType.String => reader.GetString(),
        JsonTokenType.StartObject => ReadObject(ref reader, typeToConvert, options),
        JsonTokenType.StartArray => ReadArray(ref reader, typeToConvert, options),
        _ => CloneJsonElement(ref reader),
    };

    Dictionary<string, object> ReadObject(
        ref Utf8JsonReader reader, 
        Type typeToConvert, 
        JsonSerializerOptions options)
    {
        Dictionary<string, object> valueDictionary = new();
        while (reader.Read())
        {
            if (reader.TokenType is JsonTokenType.EndObject)
            {
                return valueDictionary;
            }

            // The reader sits on a property name here, and the next Read moves it to the value. A
            // repeated key throws from Dictionary.Add.
            string key = reader.GetString();
            reader.Read();
            valueDictionary.Add(key, Read(ref reader, typeToConvert, options));
        }

        return valueDictionary;
    }

    List<object> ReadArray(
        ref Utf8JsonReader reader, 
        Type typeToConvert, 
        JsonSerializerOptions options)
    {
        List<object> list = new();

        while (reader.Read())
        {
            if (reader.TokenType is JsonTokenType.EndArray)
            {
                return list;
            }

            list.Add(Read(ref reader, typeToConvert, options));
        }

        return list;
    }

    static JsonElement CloneJsonElement(ref Utf8JsonReader reader)
    {
        // Clone lets the element outlive the document disposed at method exit.
        using var jsonDocument = JsonDocument.ParseValue(ref reader);
        return jsonDocument.RootElement.Clone();
    }

    /// <summary>
    /// Writing is unsupported and always throws.
    /// </summary>
    public override void Write(
        Utf8JsonWriter writer,
        object objectToWrite,
        JsonSerializerOptions options) =>
        throw new InvalidOperationException("Should not get here.");
}
