// Stand-in for Microsoft.AspNetCore.Components.MarkupString: that package has no .NET Framework build
// on the registry. Holds a string of HTML.
namespace Microsoft.AspNetCore.Components;

public readonly struct MarkupString(string value)
{
    public override string ToString() => value;
}
