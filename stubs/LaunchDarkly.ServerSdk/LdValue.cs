// Stand-in for LaunchDarkly.Sdk.LdValue (LaunchDarkly SDK): a flag's JSON value, read only through AsBool.
using System.Text.Json;

namespace LaunchDarkly.Sdk;

public readonly struct LdValue
{
    private readonly JsonElement _json;

    private LdValue(JsonElement json) => _json = json;

    internal static LdValue Null => default;

    internal static LdValue FromJsonElement(JsonElement json) => new(json.Clone());

    // True only for a JSON true; null, missing and non-boolean values read false.
    public bool AsBool => _json.ValueKind == JsonValueKind.True;
}
