namespace cyvania.Styles
{
    /// <summary>
    /// Holds no code. MeatLabel.xaml declares xmlns:m="clr-namespace:cyvania.Styles" (unused); the
    /// code generated from it imports this namespace, which exists only while it holds a type.
    /// </summary>
    internal static class Placeholder
    {
    }
}
