/*
 * Shows a row of buttons that pages through a list of titled items, a fixed number per page, with
 * previous and next paging that wraps around. AddCategoryItem groups queued items into full pages,
 * and RenderCategory pads the last partial page with blank items, then wires one page's items onto
 * the buttons. A click runs the item's own handler and then OnClickButtonEvent, which records the
 * page and button index as the selection so later renders restore its highlight. SelectItem finds
 * an item by ID, renders its page if needed and raises a click on its button.
 */
using MELBELIO;
using MELBELIO.Library.Control;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace cyvania.Controls
{
    public partial class ZENMETROCategory : UserControl
    {
        /// <summary>
        /// Column count per page; the constructor assigns it back through the property so the
        /// buttons exist from the start.
        /// </summary>
        private int categoryMaxItemCount = 4;
        /// <summary>
        /// Completed pages keyed by page number from 0; each list holds CategoryMaxItemCount
        /// entries when it is added.
        /// </summary>
        private readonly Dictionary<int, List<(string Title, RoutedEventHandler Action, string ID)>> items = new Dictionary<int, List<(string Title, RoutedEventHandler Action, string ID)>>();
        /// <summary>
        /// Items of the page still being filled; they reach items only once the page is full or
        /// padded by RenderCategory.
        /// </summary>
        private List<(string Title, RoutedEventHandler Action, string ID)> tempItems = new List<(string Title, RoutedEventHandler Action, string ID)>();
        /// <summary>
        /// One button per column, in column order, so a list index, a Uid and a page slot all
        /// match.
        /// </summary>
        private readonly List<Button> buttons = new List<Button>(5);
        private Brush defaultBackground = new SolidColorBrush(Color.FromRgb(56, 68, 91));
        private Brush defaultForeground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        private Brush selectedBackground = new SolidColorBrush(Color.FromRgb(68, 87, 138));
        private Brush selectedForeground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        private double toggleFontSize = 12d;
        /// <summary>
        /// Key for the next completed page, and so also the number of completed pages.
        /// </summary>
        private int currentPageCount = 0;
        private int currentItemCount = 0;
        // -1 until a page has been rendered, so SelectItem renders the page before it looks for
        // the button.
        private int currentPage = -1;
        /// <summary>
        /// Together with selectedItem this locates the selection; selectedItem -1 means none.
        /// </summary>
        private int selectedPage = 0;
        private int selectedItem = -1;

        public ZENMETROCategory()
        {
            // Must come before the property assignment, since the setter uses CategoryGrid and
            // FindResource.
            InitializeComponent();
            CategoryMaxItemCount = categoryMaxItemCount;

            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);
        }

        [System.ComponentModel.Category("CategoryConfig"), System.ComponentModel.Description("CategoryMaxItemCount")]
        public int CategoryMaxItemCount
        {
            get { return categoryMaxItemCount; }
            // Each assignment replaces the grid's columns and buttons with this many new ones. The
            // button's index is stored in its Uid for later lookup.
            set
            {
                categoryMaxItemCount = value;
                // Replacing the buttons drops their content, tags and handlers, so a render is
                // needed to show items again.
                CategoryGrid.Children.Clear();
                CategoryGrid.ColumnDefinitions.Clear();
                buttons.Clear();
                for (int i = 0; i < value; i++)
                {
                    CategoryGrid.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });

                    Button button = CreateButton();
                    button.Uid = i.ToString();
                    buttons.Add(button);

                    DynamicGrid.AddControl(CategoryGrid, button, i, 0, 1, 1);
                }
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle"), System.ComponentModel.Description("ToggleBackground")]
        public Brush ToggleBackground
        {
            get { return defaultBackground; }
            set { defaultBackground = value; }
        }

        [System.ComponentModel.Category("ToggleButtonStyle"), System.ComponentModel.Description("ToggleSelectedBackground")]
        public Brush ToggleSelectedBackground
        {
            get { return selectedBackground; }
            set { selectedBackground = value; }
        }

        [System.ComponentModel.Category("ToggleButtonStyle"), System.ComponentModel.Description("ToggleForeground")]
        public Brush ToggleForeground
        {
            get { return defaultForeground; }
            set { defaultForeground = value; }
        }

        [System.ComponentModel.Category("ToggleButtonStyle"), System.ComponentModel.Description("ToggleSelectedForeground")]
        public Brush ToggleSelectedForeground
        {
            get { return selectedForeground; }
            set { selectedForeground = value; }
        }

        [System.ComponentModel.Category("ToggleButtonStyle"), System.ComponentModel.Description("ToggleFontSize")]
        public double ToggleFontSize
        {
            get { return toggleFontSize; }
            set { toggleFontSize = value; }
        }

        /// <summary>
        /// Only valid while a selection exists; with selectedItem at -1 the list indexer throws.
        /// </summary>
        public string GetSelectedID()
        {
            return items[selectedPage][selectedItem].ID;
        }

        /// <summary>
        /// Resets the pages and the partly filled list and puts blank buttons back, so items can be
        /// added again from page 0 and shown by the next render. The selection fields are left as
        /// they are.
        /// </summary>
        public void Clear()
        {
            CategoryGrid.Children.Clear();
            // Reassigning the same count rebuilds blank buttons in place of the rendered ones.
            CategoryMaxItemCount = categoryMaxItemCount;
            items.Clear();
            tempItems.Clear();

            currentPageCount = 0;
            currentItemCount = 0;

            // Back to -1 so the next SelectItem renders before it searches the buttons.
            currentPage = -1;
        }

        /// <summary>
        /// With a maximum of 4, items one to three only raise currentItemCount to 3; the fourth
        /// fails the test and moves the list into items as page 0, so page keys stay consecutive.
        /// </summary>
        public void AddCategoryItem(string title, RoutedEventHandler action, string id = "")
        {
            tempItems.Add((title, action, id));
            if (currentItemCount + 1 < CategoryMaxItemCount)
            {
                currentItemCount++;
            }
            else
            {
                items.Add(currentPageCount++, tempItems);
                tempItems = new List<(string Title, RoutedEventHandler Action, string ID)>();
                currentItemCount = 0;
            }
        }

        public void RenderCategory(int page)
        {
            // Pads the partial page with blank items; with a maximum of 4 and 2 pending, two
            // blanks are added and the second one completes the page.
            if (tempItems.Count > 0)
            {
                int count = tempItems.Count;
                for (int i = 0; i < CategoryMaxItemCount - count; i++)
                {
                    AddCategoryItem("", (object sender, RoutedEventArgs args) =>
                    {
                    }, "");
                }
            }

            if (!items.ContainsKey(page))
            {
                // Nothing has been added yet, so there is nothing to show.
                if (!items.ContainsKey(0))
                {
                    return;
                }

                int lastpage = currentPageCount - 1;
                // Paging wraps: with pages 0 and 1, Prev from page 0 asks for -1 and lands on page
                // 1, while Next from page 1 asks for 2 and lands on page 0.
                if (page < 0)
                {
                    if (items.ContainsKey(lastpage))
                    {
                        page = lastpage;
                    }
                    else
                    {
                        page = 0;
                    }
                }
                else
                {
                    page = 0;
                }
            }

            currentPage = page;

            foreach (Button button in buttons)
            {
                // Item actions are anonymous delegates, so every Click handler is removed by
                // lookup rather than by reference before the new page is wired.
                RemoveClickEvent(button);

                button.Tag = "";
                button.Background = defaultBackground;
                button.Foreground = defaultForeground;
            }

            int index = 0;
            foreach ((string Title, RoutedEventHandler Action, string ID) item in items[page])
            {
                buttons[index].Tag = item.ID;

                buttons[index].Content = new TextBlock()
                {
                    Text = item.Title,
                    TextWrapping = TextWrapping.Wrap,
                    FontSize = toggleFontSize
                };

                // The item's action is added before OnClickButtonEvent, so it runs first on each
                // click.
                buttons[index].Click += item.Action;
                buttons[index++].Click += OnClickButtonEvent;
            }

            if (selectedItem < 0)
            {
                return;
            }

            // The highlight is restored only when the selected item belongs to the page now shown.
            if (selectedPage.Equals(page))
            {
                buttons[selectedItem].Background = selectedBackground;
                buttons[selectedItem].Foreground = selectedForeground;
            }

            Manager.Ins.cslog.EventsLog(SubForm, this.GetType().Name);
        }

        public void ClearSelectedItem()
        {
            if (selectedItem >= 0)
            {
                buttons[selectedItem].Background = defaultBackground;
                buttons[selectedItem].Foreground = defaultForeground;
            }

            selectedItem = -1;
        }

        public bool SelectItem(string id)
        {
            int page = 0;
            // The page counter rises by one per dictionary entry, and entries are added under keys
            // 0, 1, 2 in turn.
            foreach (KeyValuePair<int, List<(string Title, RoutedEventHandler Action, string ID)>> item in items)
            {
                foreach ((string Title, RoutedEventHandler Action, string ID) target in item.Value)
                {
                    if (target.ID == id)
                    {
                        if (currentPage != page)
                        {
                            RenderCategory(page);
                        }

                        Button foundButton = null;

                        foreach (Button button in buttons)
                        {
                            if (button.Tag.ToString() == id)
                            {
                                foundButton = button;
                                // Raising Click runs both the item's action and
                                // OnClickButtonEvent, just like a user click, so the selection and
                                // highlight are updated.
                                foundButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                                return true;
                            }
                        }
                    }
                }
                page++;
            }

            return false;
        }

        private void OnClickButtonEvent(object sender, RoutedEventArgs args)
        {
            Button button = sender as Button;
            // Blank padding buttons have empty titles and are ignored, so they can never become
            // the selection.
            if (string.IsNullOrEmpty((button.Content as TextBlock).Text))
            {
                return;
            }

            foreach (Button button_ in buttons)
            {
                button_.Background = defaultBackground;
                button_.Foreground = defaultForeground;
            }

            selectedPage = currentPage;
            // The Uid set in the CategoryMaxItemCount setter gives the button's column index.
            selectedItem = DataConverter.ToInt(button.Uid);
            button.Background = selectedBackground;
            button.Foreground = selectedForeground;
        }

        private Button CreateButton()
        {
            // The Brush properties are read only when a button is built, rendered or clicked, so
            // setting them does not repaint buttons already shown.
            return new Button()
            {
                Style = (Style)FindResource("CategoryButtonStyle"),
                Background = defaultBackground,
                Foreground = defaultForeground
            };
        }

        public static RoutedEventHandlerInfo[] GetRoutedEventHandlers(UIElement element, RoutedEvent routedEvent)
        {
            // Reads UIElement's non-public handler store; it is null on an element that has no
            // handlers, and the null-conditional calls then return null.
            PropertyInfo p = typeof(UIElement).GetProperty("EventHandlersStore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            object instance = p.GetValue(element, null);

            MethodInfo mi = instance?.GetType().GetMethod("GetRoutedEventHandlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            return (RoutedEventHandlerInfo[])mi?.Invoke(instance, new object[] { routedEvent });
        }

        private void RemoveClickEvent(Button b)
        {
            RoutedEventHandlerInfo[] handlers = GetRoutedEventHandlers(b, ButtonBase.ClickEvent);
            if (handlers == null) return;
            // Unsubscribes each handler found, including OnClickButtonEvent, which RenderCategory
            // adds back.
            foreach (RoutedEventHandlerInfo h in handlers) b.Click -= (RoutedEventHandler)h.Handler;
        }

        private void PrevCateButton_Click(object sender, RoutedEventArgs e)
        {
            // Out-of-range pages are wrapped by RenderCategory, not here.
            RenderCategory(currentPage - 1);
        }

        private void NextCateButton_Click(object sender, RoutedEventArgs e)
        {
            RenderCategory(currentPage + 1);
        }
    }
}
