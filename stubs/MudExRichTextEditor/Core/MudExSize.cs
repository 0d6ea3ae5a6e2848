// Stand-in for MudBlazor.Extensions.Core.MudExSize<T> (MudBlazor.Extensions package): a CSS size in
// pixels, made from a number; ToString gives e.g. "300px".
using System.Globalization;
using System.Numerics;

namespace MudBlazor.Extensions.Core;

public readonly struct MudExSize<T> where T : struct, INumber<T>
{
    public MudExSize(T value) => Value = value;

    public T Value { get; }

    public static implicit operator MudExSize<T>(double value) => new(T.CreateChecked(value));

    public override string ToString() => Value.ToString(null, CultureInfo.InvariantCulture) + "px";
}
