// Stand-in for FinalIK's RootMotion.Demos namespace (plug-in not present): src only imports it and uses none of its types.
namespace RootMotion.Demos
{
    internal static class ImportedOnly { }
}
