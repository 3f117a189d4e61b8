namespace cyvania.Styles
{
    // SKELETON: the shared-controls work decides what stands in this namespace.
    internal static class Placeholder
    {
    }
}
