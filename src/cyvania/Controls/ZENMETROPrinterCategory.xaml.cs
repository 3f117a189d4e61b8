/*
 * Shows a paged row of category buttons. Callers queue (title, click action, id) entries, which
 * are cut into pages of CategoryMaxItemCount entries, and RenderCategory binds one page to the
 * fixed buttons. Rendering strips every Click handler from each button by reflection, then
 * attaches the entry's action plus OnClickButtonEvent. OnClickButtonEvent records the selection as
 * a page key and a button position and repaints the highlight. SelectItem finds an entry by id,
 * renders its page and raises Click on the matching button. The previous and next buttons
 * re-render one page off, wrapping at both ends.
 */
using MELBELIO;
using MELBELIO.Library.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static System.Net.Mime.MediaTypeNames;

namespace cyvania.Controls
{
    /// <summary>
    /// ZENMETROPrinterCategory.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZENMETROPrinterCategory : UserControl
    {
        /// <summary>
        /// Buttons per page, and the size that every completed page in items is filled to.
        /// </summary>
        private int categoryMaxItemCount = 4;
        /// <summary>
        /// Completed pages keyed 0, 1, 2 and so on; each tuple is the button title, its click
        /// action and an id.
        /// </summary>
        private readonly Dictionary<int, List<(string, RoutedEventHandler, string)>> items = new Dictionary<int, List<(string, RoutedEventHandler, string)>>();
        /// <summary>
        /// Entries of the page still being filled; RenderCategory pads it with blank entries so it
        /// becomes a full page.
        /// </summary>
        private List<(string, RoutedEventHandler, string)> tempItems = new List<(string, RoutedEventHandler, string)>();
        /// <summary>
        /// One button per grid column, in column order; a button's Uid is its index in this list.
        /// </summary>
        private readonly List<Button> buttons = new List<Button>(5);
        private Brush defaultBackground = new SolidColorBrush(Color.FromRgb(56, 68, 91));
        private Brush defaultForeground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        private Brush selectedBackground = new SolidColorBrush(Color.FromRgb(68, 87, 138));
        private Brush selectedForeground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        private double toggleFontSize = 12;

        /// <summary>
        /// Number of completed pages, which is also the key the next completed page is stored
        /// under.
        /// </summary>
        private int currentPageCount = 0;
        /// <summary>
        /// How many entries tempItems currently holds.
        /// </summary>
        private int currentItemCount = 0;
        // -1 until a page has been rendered, so SelectItem renders the page before it looks for
        // the button.
        private int currentPage = -1;

        /// <summary>
        /// Selection as a page key plus a button index; selectedItem is -1 when nothing is
        /// selected.
        /// </summary>
        private int selectedPage = 0;
        private int selectedItem = -1;

        public ZENMETROPrinterCategory()
        {
            // Must run first: the CategoryMaxItemCount setter fills CategoryGrid, which comes from
            // the XAML.
            InitializeComponent();
            CategoryMaxItemCount = categoryMaxItemCount;
            Manager.Ins.cslog.EventsLog(MainForm, GetType().Name);
        }

        [System.ComponentModel.Category("CategoryConfig")]
        [System.ComponentModel.Description("CategoryMaxItemCount")]
        public int CategoryMaxItemCount
        {
            get { return categoryMaxItemCount; }
            set
            {
                // Each set replaces the old columns and buttons with this many new ones.
                categoryMaxItemCount = value;
                // New buttons start blank and in the default colours, so a page must be rendered
                // again after a set. Pages already stored in items keep the size they were built
                // with.
                CategoryGrid.Children.Clear();
                CategoryGrid.ColumnDefinitions.Clear();
                buttons.Clear();
                for (int i = 0; i < value; i++)
                {
                    CategoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    Button button = CreateButton();
                    button.Uid = i.ToString();
                    buttons.Add(button);
                    DynamicGrid.AddControl(CategoryGrid, button, i, 0);
                }
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleBackground")]
        public Brush ToggleBackground
        {
            get { return defaultBackground; }
            set
            {
                // Brush changes reach buttons only when RenderCategory, a click or
                // ClearSelectedItem repaints them, or when CreateButton builds new ones.
                defaultBackground = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleSelectedBackground")]
        public Brush ToggleSelectedBackground
        {
            get { return selectedBackground; }
            set
            {
                selectedBackground = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleForeground")]
        public Brush ToggleForeground
        {
            get { return defaultForeground; }
            set
            {
                defaultForeground = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleSelectedForeground")]
        public Brush ToggleSelectedForeground
        {
            get { return selectedForeground; }
            set
            {
                selectedForeground = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleFontSize")]
        public double ToggleFontSize
        {
            get { return toggleFontSize; }
            set
            {
                // Used for the TextBlocks built by the next RenderCategory; text already shown
                // keeps its size.
                toggleFontSize = value;
            }
        }
        public string GetSelectedID()
        {
            // Needs a selection: with selectedItem at -1 the list lookup throws. The id returned
            // is the third tuple value of the selected entry.
            return items[selectedPage][selectedItem].Item3;
        }

        /// <summary>
        /// Blank buttons are put back for the next render. Selection is not reset here; call
        /// ClearSelectedItem as well, or a later render can highlight a stale index.
        /// </summary>
        public void Clear()
        {
            CategoryGrid.Children.Clear();
            CategoryMaxItemCount = categoryMaxItemCount;
            items.Clear();
            tempItems.Clear();
            // The next completed page is stored under key 0 again.
            currentPageCount = 0;
            currentItemCount = 0;
            currentPage = -1;
        }

        public void AddCategoryItem(string title, RoutedEventHandler action, string id = "")
        {
            tempItems.Add((title, action, id));
            // A page is completed by the entry that brings it to CategoryMaxItemCount. With 4 per
            // page, the 4th call sees currentItemCount 3, so 3 + 1 >= 4 stores the four entries as
            // page 0 and starts a fresh list.
            if (currentItemCount + 1 >= CategoryMaxItemCount)
            {
                items.Add(currentPageCount++, tempItems);
                // A new list is needed because the stored page keeps a reference to the old one,
                // so clearing it would empty that page.
                tempItems = new List<(string, RoutedEventHandler, string)>();
                currentItemCount = 0;
            }
            else
            {
                currentItemCount++;
            }
        }

        public void RenderCategory(int page)
        {
            // 떨어진 만큼 보정
            if (tempItems.Count > 0)
            {
                // i keeps the starting count, so the loop adds exactly the missing number of
                // blanks, and the last blank completes the page through AddCategoryItem. Example:
                // with 4 per page and 6 entries added, page 0 holds 4 and tempItems holds 2, so 2
                // blanks make page 1.
                for (int i = tempItems.Count, j = 0; j < CategoryMaxItemCount - i; j++)
                {
                    // Blank entries have an empty title and id; OnClickButtonEvent ignores clicks
                    // on them because their text is empty.
                    AddCategoryItem("", (object sender, RoutedEventArgs args) => { }, "");
                }
            }

            if (!items.ContainsKey(page))
            {
                // With no page 0 there is nothing to show, and the buttons are left as they are.
                if (!items.ContainsKey(0))
                {
                    return;
                }
                else
                {
                    int lastIndex = currentPageCount - 1;
                    // Out-of-range pages wrap: below zero goes to the last page, and anything
                    // above goes to page 0. With 3 pages, Prev from page 0 asks for -1 and shows
                    // page 2; Next from page 2 asks for 3 and shows page 0.
                    if (page < 0)
                    {
                        if (!items.ContainsKey(lastIndex)) page = 0;
                        else page = lastIndex;
                    }
                    else
                    {
                        page = 0;
                    }
                }
            }

            currentPage = page;
            foreach (Button button in buttons)
            {
                // Removing all handlers first keeps a click from also running the actions of pages
                // shown earlier.
                RemoveClickEvent(button);
                button.Tag = "";
                button.Background = defaultBackground;
                button.Foreground = defaultForeground;

            }
            int index = 0;
            // Every page holds exactly as many entries as there are buttons, so index stays in
            // range while the button count is unchanged.
            foreach ((string, RoutedEventHandler, string) item in items[page])
            {
                buttons[index].Tag = item.Item3;
                buttons[index].Content = new TextBlock
                {
                    Text = item.Item1,
                    TextWrapping = TextWrapping.Wrap,
                    FontSize = toggleFontSize
                };
                buttons[index].Click += item.Item2;
                // The entry's action is attached before OnClickButtonEvent, so it runs first on a
                // click.
                buttons[index++].Click += OnClickButtonEvent;
            }

            // Without a selection the method ends here, so the log call below runs only when
            // something is selected.
            if (selectedItem < 0) return;

            // The highlight is reapplied only on the page that owns the selection; other pages
            // show every button in the default colours.
            if (selectedPage.Equals(page))
            {
                buttons[selectedItem].Background = selectedBackground;
                buttons[selectedItem].Foreground = selectedForeground;
            }


            Manager.Ins.cslog.EventsLog(SubForm, GetType().Name);
        }

        public void ClearSelectedItem()
        {
            // Repaints the button at the selected index on whatever page is on screen, then
            // forgets the selection.
            if (selectedItem >= 0)
            {
                buttons[selectedItem].Background = defaultBackground;
                buttons[selectedItem].Foreground = defaultForeground;
            }
            selectedItem = -1;
        }
        public bool SelectItem(string id)
        {
            int pageIndex = 0;

            // pageIndex counts dictionary entries as they are enumerated and is used as the page
            // key to render. Entries still in tempItems are not searched until a render pads them
            // into a page.
            foreach (var entry in this.items)
            {
                foreach (var item in entry.Value)
                {
                    if (item.Item3 == id)
                    {
                        // 현재 페이지가 아니면 렌더링 적용
                        if (this.currentPage != pageIndex)
                        {
                            this.RenderCategory(pageIndex);
                        }

                        // 버튼 처리
                        Button foundButton = null;
                        // Buttons are matched by the Tag that RenderCategory copied from the entry
                        // id.
                        foreach (var button in buttons)
                        {
                            if (button.Tag.ToString() == id)
                            {
                                foundButton = button;
                                // Raising Click runs both handlers attached in RenderCategory, so
                                // the entry's action fires and the highlight moves to this button.
                                // Blank entries also carry an empty id, so a search for an empty
                                // id can match one of them.
                                foundButton.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                return true;
                            }
                        }
                    }
                }
                ++pageIndex;
            }

            return false;
        }
        private void OnClickButtonEvent(object sender, RoutedEventArgs args)
        {
            Button button = sender as Button;
            // Clicks on blank padding buttons change nothing.
            if (string.IsNullOrEmpty((button.Content as TextBlock).Text))
            {
                return;
            }
            foreach (Button b in buttons)
            {
                b.Background = defaultBackground;
                b.Foreground = defaultForeground;
            }
            selectedPage = currentPage;
            // Uid is the button's column index, set when the buttons were built.
            selectedItem = DataConverter.ToInt(button.Uid);
            button.Background = selectedBackground;
            button.Foreground = selectedForeground;
        }

        private Button CreateButton()
        {
            Button button = new Button()
            {
                Style = (Style)FindResource("CategoryButtonStyle"),
                Background = defaultBackground,
                Foreground = defaultForeground
            };
            return button;
        }

        public static System.Windows.RoutedEventHandlerInfo[] GetRoutedEventHandlers(System.Windows.UIElement element, RoutedEvent routedEvent)
        {
            // UIElement keeps its routed handlers in a non-public EventHandlersStore property,
            // read here by reflection. When the element has no handlers the store is null, and the
            // ?. calls then return null.
            var propertyInfo = typeof(System.Windows.UIElement).GetProperty("EventHandlersStore", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            object eventHandlersStore = propertyInfo.GetValue(element, null);
            var methodInfo = eventHandlersStore?.GetType().GetMethod("GetRoutedEventHandlers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return (RoutedEventHandlerInfo[])methodInfo?.Invoke(eventHandlersStore, new object[] { routedEvent });
        }

        private void RemoveClickEvent(Button button)
        {
            var handlers = GetRoutedEventHandlers(button, System.Windows.Controls.Primitives.ButtonBase.ClickEvent);

            if (handlers == null) return;

            // Each handler attached to Click is removed, including any added outside this class.
            foreach (var handler in handlers)

                button.Click -= (RoutedEventHandler)handler.Handler;
        }


        private void PrevCateButton_Click(object sender, RoutedEventArgs e)
        {
            // RenderCategory wraps the out-of-range page numbers that Prev and Next produce.
            RenderCategory(currentPage - 1);
        }

        private void NextCateButton_Click(object sender, RoutedEventArgs e)
        {
            RenderCategory(currentPage + 1);
        }
    }
}
