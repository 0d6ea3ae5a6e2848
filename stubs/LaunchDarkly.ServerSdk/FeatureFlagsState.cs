// Stand-in for LaunchDarkly.Sdk.Server.FeatureFlagsState (LaunchDarkly server SDK): the flag values
// of the all-flags object {"flag-key": value, ..., "$flagsState": {...}, "$valid": true}.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LaunchDarkly.Sdk.Server;

[JsonConverter(typeof(FeatureFlagsStateConverter))]
public sealed class FeatureFlagsState
{
    private readonly IReadOnlyDictionary<string, LdValue> _values;

    internal FeatureFlagsState(IReadOnlyDictionary<string, LdValue> values) => _values = values;

    // An unknown key gives LdValue.Null.
    public LdValue GetFlagValueJson(string key)
        => _values.TryGetValue(key, out var value) ? value : LdValue.Null;
}

// Reads the top-level "flag-key": value entries; "$flagsState", "$valid" and any other "$" entry are skipped.
internal sealed class FeatureFlagsStateConverter : JsonConverter<FeatureFlagsState>
{
    public override FeatureFlagsState Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using var document = JsonDocument.ParseValue(ref reader);
        if (document.RootElement.ValueKind != JsonValueKind.Object)
        {
            throw new JsonException("The all-flags state must be a JSON object.");
        }

        var values = new Dictionary<string, LdValue>();
        foreach (var property in document.RootElement.EnumerateObject())
        {
            if (!property.Name.StartsWith('$'))
            {
                values[property.Name] = LdValue.FromJsonElement(property.Value);
            }
        }

        return new FeatureFlagsState(values);
    }

    public override void Write(Utf8JsonWriter writer, FeatureFlagsState value, JsonSerializerOptions options)
        => throw new NotSupportedException("The stand-in only reads the all-flags state.");
}
