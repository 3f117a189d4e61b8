/*
 * Extension helpers for building WPF Grid layouts in code. SetupMatrix resets a grid to an even
 * table of star-sized columns and rows. AddControl places an element in a cell with spans.
 * GetWrap3x3Grid uses both to surround an element with proportional margins.
 */
using System.Windows;
using System.Windows.Controls;

namespace MELBELIO.Library.Control
{
    public static class DynamicGrid
    {
        /// <summary>
        /// Clears both definition collections first, so calling it again replaces the layout;
        /// xLength is the column count, yLength the row count, and 0 leaves that dimension without
        /// definitions.
        /// </summary>
        public static void SetupMatrix(this Grid grid, int xLength, int yLength)
        {
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();

            for (int i = 0; i < xLength; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            for (int j = 0; j < yLength; j++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }
        }

        public static void AddControl(this Grid grid, UIElement uIElement, int x, int y, int colSpan=1, int rowSpan=1)
        {
            Grid.SetColumn(uIElement, x);
            Grid.SetRow(uIElement, y);
            Grid.SetRowSpan(uIElement, rowSpan);
            Grid.SetColumnSpan(uIElement, colSpan);
            grid.Children.Add(uIElement);
        }

        public static Grid GetWrap3x3Grid(this UIElement ui, double left = 10, double top = 10, double right = 10, double bottom = 10, double all = -1)
        {
            Grid grid = new Grid();
            grid.SetupMatrix(3, 3);
            if (all > -1)
            {
                left = all;
                right = all;
                top = all;
                bottom = all;
            }

            // Star sizes are relative, so the margins act as percentages while they sum to less
            // than 100: the defaults give 10/80/10 in each direction, and all = 5 gives 5/90/5.
            double height = 100 - top - bottom;
            double width = 100 - left - right;

            grid.ColumnDefinitions[0].Width = new GridLength(left, GridUnitType.Star);
            grid.ColumnDefinitions[1].Width = new GridLength(width, GridUnitType.Star);
            grid.ColumnDefinitions[2].Width = new GridLength(right, GridUnitType.Star);

            grid.RowDefinitions[0].Height = new GridLength(top, GridUnitType.Star);
            grid.RowDefinitions[1].Height = new GridLength(height, GridUnitType.Star);
            grid.RowDefinitions[2].Height = new GridLength(bottom, GridUnitType.Star);

            grid.AddControl(ui, 1, 1);

            return grid;
        }
    }
}
