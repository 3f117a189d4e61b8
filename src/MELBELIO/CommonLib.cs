/*
 * Static helpers for walking the WPF visual tree, placing a window exactly over a control of the
 * main window, and choosing fallback text. FindVisualChild searches downward and FindParent walks
 * upward. SetPositionToControl needs MainWindow.Instance to be a visual ancestor of the control.
 * It uses GetCurrentWindowState to decide whether the owner's screen offset is added.
 */
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using cyvania;

namespace MELBELIO
{
    public static class CommonLib
    {
        /// <summary>
        /// The search is depth-first: each child is tested, then its whole subtree before the next
        /// sibling. The result is therefore the first match in that order, not necessarily the
        /// shallowest one, and null if nothing matches.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is T result)
                {
                    return result;
                }

                var childOfChild = FindVisualChild<T>(child);

                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }                
            
            return null;
        }
        
        /// <summary>
        /// The search starts at the parent, so the child itself never matches even when it is a T.
        /// It returns null once the root has no parent.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent == null) return null;

            if (parent is T result)
            {
                return result;
            }
            else
            {
                return FindParent<T>(parent);
            }
        }

        public static void SetPositionToControl(this Window window, FrameworkElement control)
        {
            // TransformToAncestor throws if MainWindow.Instance is not an ancestor of the control;
            // the point is the control's top-left corner relative to the main window.
            var relativePosition = control.TransformToAncestor(MainWindow.Instance).Transform(new Point(0, 0));

            double left = relativePosition.X;
            double top = relativePosition.Y;

            window.Height = control.ActualHeight;
            window.Width = control.ActualWidth;

            double ownerLeft = 0;
            double ownerTop = 0;

            // The state is read from Application.Current.MainWindow, not MainWindow.Instance. When
            // it is not Normal, the offset stays 0. Otherwise a control at (100,50) in a window at
            // (200,300) gives Left 300 and Top 350.
            var windowState = GetCurrentWindowState();

            if (windowState == WindowState.Normal)
            {
                ownerLeft = MainWindow.Instance.Left;
                ownerTop = MainWindow.Instance.Top;
            }

            window.Left = ownerLeft + left;
            window.Top = ownerTop + top;

            window.Owner = MainWindow.Instance;
        }

        /// <summary>
        /// Null or empty gives altText; whitespace-only text is kept.
        /// </summary>
        public static string Or(this string text, string altText)
        {
            return string.IsNullOrEmpty(text) ? altText : text;
        }

        /// <summary>
        /// Null, or an object whose ToString is empty, gives altText; the number 0 gives "0".
        /// </summary>
        public static string Or(this object text, string altText)
        {
            return (text == null || text.ToString() == "") ? altText : text.ToString();
        }

        /// <summary>
        /// Falls back to Normal when there is no application or main window.
        /// </summary>
        private static WindowState GetCurrentWindowState()
        {
            if (Application.Current?.MainWindow is Window mainWindow)
            {
                return mainWindow.WindowState;
            }
            return WindowState.Normal;
        }
    }
}
