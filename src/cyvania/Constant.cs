/*
 * Shared palette of named WPF colors, plus a DEFAULT marker string, all exposed as static members.
 */
namespace cyvania
{
    using System.Windows.Media;

    public static class Constant
    {
        /// <summary>
        /// These fields are static but not readonly, so any code can reassign a color and every
        /// later reader sees the change. FromRgb sets alpha to 255, so each color is fully opaque.
        /// </summary>
        public static Color indigo = Color.FromRgb(63, 81, 181);
        public static Color violet = Color.FromRgb(156, 39, 176);
        /// <summary>
        /// DEFAULT is a compile-time constant, so its value is copied into callers when they are
        /// compiled.
        /// </summary>
        public const string DEFAULT = "NONE";
        public static Color warning = Color.FromRgb(100, 34, 13);
        public static Color info = Color.FromRgb(0, 188, 212);
        public static Color orange = Color.FromRgb(255, 152, 0);
        public static Color softyellow = Color.FromRgb(253, 248, 107);
        public static Color black = Color.FromRgb(0, 0, 0);
        public static Color primary = Color.FromRgb(33, 150, 243);
        public static Color green = Color.FromRgb(169, 191, 21);
        public static Color teal = Color.FromRgb(0, 80, 80);
        public static Color danger = Color.FromRgb(244, 67, 54);
        public static Color origin = Color.FromRgb(0, 19, 52);
        public static Color originBorder = Color.FromRgb(183, 200, 229);
        public static Color brown = Color.FromRgb(78, 52, 46);
        public static Color slate = Color.FromRgb(84, 110, 122);
        public static Color softred = Color.FromRgb(245, 125, 164);
        public static Color darkBrown = Color.FromRgb(232, 149, 72);
    }
}
