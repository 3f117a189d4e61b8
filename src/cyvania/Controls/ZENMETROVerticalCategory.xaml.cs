/*
 * Paged vertical list of category buttons, where each item is a title and a click action. Callers
 * queue items with AddCategoryItem, which cuts them into pages of CategoryMaxItemCount, then call
 * RenderCategory to show one page. The last partial page is padded with blank items at render
 * time. Rendering strips every Click handler from the fixed column of buttons, then attaches the
 * page's actions plus OnClickButtonEvent, which records the chosen page and row. The previous and
 * next buttons step currentPage and wrap around at both ends.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace cyvania.Controls
{
    /// <summary>
    /// ZENMETROVerticalCategory.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZENMETROVerticalCategory : UserControl
    {
        /// <summary>
        /// This is the page size. The constructor creates this many buttons; setting
        /// CategoryMaxItemCount (for example from XAML) replaces them.
        /// </summary>
        private int categoryMaxItemCount = 4;

        /// <summary>
        /// Committed pages, keyed from 0 in the order they were filled. tempItems holds the page
        /// still being filled.
        /// </summary>
        private readonly Dictionary<int, List<(string title, RoutedEventHandler action)>> items = new Dictionary<int, List<(string title, RoutedEventHandler action)>>();
        private List<(string title, RoutedEventHandler action)> tempItems = new List<(string title, RoutedEventHandler action)>();

        private readonly List<Button> buttons = new List<Button>(5);

        private Brush defaultBackground = new SolidColorBrush(Color.FromRgb(56, 68, 91));
        private Brush defaultForeground = new SolidColorBrush(Color.FromRgb(255, 255, 255));

        private Brush selectedBackground = new SolidColorBrush(Color.FromRgb(68, 87, 138));
        private Brush selectedForeground = new SolidColorBrush(Color.FromRgb(255, 255, 255));

        /// <summary>
        /// currentPageCount counts committed pages and is the key the next page receives.
        /// currentItemCount counts the items in tempItems. currentPage is the page on screen.
        /// </summary>
        private int currentPageCount = 0;
        private int currentItemCount = 0;
        private int currentPage = 0;

        /// <summary>
        /// Both start at 0, so the first button on page 0 shows as selected before any click.
        /// </summary>
        private int selectedPage = 0;
        private int selectedItem = 0;

        public ZENMETROVerticalCategory()
        {
            InitializeComponent();
            // Assigning the field to the property is what builds the rows and buttons; the field
            // alone creates nothing.
            CategoryMaxItemCount = categoryMaxItemCount;
            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);
        }

        [System.ComponentModel.Category("CategoryConfig")]
        [System.ComponentModel.Description("CategoryMaxItemCount")]
        public int CategoryMaxItemCount
        {
            get
            {
                return categoryMaxItemCount;
            }
            set
            {
                // Pages are cut at the size in force when each item is added, and RenderCategory
                // fills buttons by position, so set this before adding items.
                categoryMaxItemCount = value;
                // Each assignment replaces the existing rows and buttons with this many new ones.
                // The Uid is the row index, which OnClickButtonEvent reads back as the selected item.
                CategoryGrid.Children.Clear();
                CategoryGrid.RowDefinitions.Clear();
                buttons.Clear();
                for (int i = 0; i < value; i++)
                {
                    CategoryGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    Button b = CreateButton();
                    b.Uid = i.ToString();
                    buttons.Add(b);
                    MELBELIO.Library.Control.DynamicGrid.AddControl(CategoryGrid, b, 0, i, 1, 1);
                }
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleBackground")]
        public Brush ToggleBackground
        {
            get
            {
                return defaultBackground;
            }
            set
            {
                // Only stored; it reaches existing buttons at the next render or click, and new
                // buttons through CreateButton.
                defaultBackground = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleSelectedBackground")]
        public Brush ToggleSelectedBackground
        {
            get
            {
                return selectedBackground;
            }
            set
            {
                selectedBackground = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleForeground")]
        public Brush ToggleForeground
        {
            get
            {
                return defaultForeground;
            }
            set
            {
                defaultForeground = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleSelectedForeground")]
        public Brush ToggleSelectedForeground
        {
            get
            {
                return selectedForeground;
            }
            set
            {
                selectedForeground = value;
            }
        }

        /// <summary>
        /// The selection is kept; blank buttons are put back for the next render.
        /// </summary>
        public void Clear()
        {
            CategoryGrid.Children.Clear();
            CategoryMaxItemCount = categoryMaxItemCount;
            items.Clear();
            tempItems.Clear();
            // The next AddCategoryItem calls number pages from 0 again.
            currentPageCount = 0;
            currentItemCount = 0;
            currentPage = 0;
        }

        /// <summary>
        /// Example with CategoryMaxItemCount 4: the first three items raise currentItemCount to 3.
        /// The fourth meets 3 + 1 &gt;= 4, so those four become page 0 and a fresh list starts.
        /// With a count of 1, every item is its own page.
        /// </summary>
        public void AddCategoryItem(string title, RoutedEventHandler action)
        {
            tempItems.Add((title, action));
            if (currentItemCount + 1 >= CategoryMaxItemCount)
            {
                // The committed list is stored by reference, so a new list is created rather than
                // clearing it.
                items.Add(currentPageCount++, tempItems);
                tempItems = new List<(string title, RoutedEventHandler action)>();
                currentItemCount = 0;
            }
            else
            {
                currentItemCount++;
            }
        }

        public void RenderCategory(int page)
        {
            // Padding with blank items pushes the partial page through AddCategoryItem so that it
            // gets committed. Example with page size 4 and six items: tempItems holds two, two
            // blanks are added, and the second blank commits page 1.
            if (tempItems.Count > 0)
            {
                int size = tempItems.Count;
                for (int i = 0; i < (CategoryMaxItemCount - size); i++)
                {
                    AddCategoryItem("", (sender, args) => { });
                }
            }
            
            if(!items.ContainsKey(page))
            {
                // Nothing has been committed, so nothing is rendered and currentPage keeps its
                // value.
                if (!items.ContainsKey(0))
                {
                    return;
                }
                else
                {
                    int last = currentPageCount - 1;

                    // Out-of-range pages wrap: below 0 goes to the last page, and past the end
                    // goes to page 0. With three pages, -1 becomes 2 and 3 becomes 0.
                    if (page < 0)
                    {
                        if (!items.ContainsKey(last))
                        {
                            page = 0;
                        }
                        else
                            page = last;
                    }
                    else
                        page = 0;

                }
            }
            currentPage = page;
            foreach (var button in buttons)
            {
                // Removes every Click handler on the button, so the previous page's actions do not
                // fire for this page's rows.
                RemoveClickEvent(button);
                button.Background = defaultBackground;
                button.Foreground = defaultForeground;                
            }

            int j = 0;
            foreach (var elem in items[page])
            {
                buttons[j].Content = elem.title;
                buttons[j].Click += elem.action;
                // OnClickButtonEvent is attached after the row's own action.
                buttons[j++].Click += OnClickButtonEvent;
            }

            // The highlight follows the recorded page and row, so it shows again whenever the
            // selected page is rendered.
            if (selectedPage.Equals(page))
            {
                buttons[selectedItem].Background = selectedBackground;
                buttons[selectedItem].Foreground = selectedForeground;
            }

            Manager.Ins.cslog.EventsLog(SubForm, this.GetType().Name);
        }

        private void OnClickButtonEvent(object sender, RoutedEventArgs args)
        {
            Button b = sender as Button;
            // Blank padding rows are ignored: no highlight and no change of selection.
            if (string.IsNullOrEmpty(b.Content.ToString()))
            {
                return;
            }

            foreach (var button in buttons)
            {
                button.Background = defaultBackground;
                button.Foreground = defaultForeground;
            }

            selectedPage = currentPage;
            // The row index comes from the Uid set in the CategoryMaxItemCount setter.
            selectedItem = MELBELIO.DataConverter.ToInt(b.Uid);

            b.Background = selectedBackground;
            b.Foreground = selectedForeground;
        }


        private Button CreateButton()
        {
            // The CategoryButtonStyle resource must be reachable from this control, since
            // FindResource throws when it is missing.
            Button btn = new Button() { Style = (Style)FindResource("CategoryButtonStyle") };
            btn.Background = defaultBackground;
            btn.Foreground = defaultForeground;
            return btn;
        }

        // Retrieve the routed event handlers.
        public static RoutedEventHandlerInfo[] GetRoutedEventHandlers(
            UIElement element, RoutedEvent routedEvent)
        {
            // Get the EventHandlersStore instance which holds event handlers for the specified element.
            // The EventHandlersStore class is declared as internal.
            PropertyInfo eventHandlersStoreProperty = typeof(UIElement).GetProperty(
                "EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic);
            object eventHandlersStore = eventHandlersStoreProperty.GetValue(element, null);

            // If there are no event handlers currently attached to this element, the
            // EventHandlersStore instance will be null.
            if (eventHandlersStore == null)
                return null;

            // Invoke the GetRoutedEventHandlers method on the EventHandlersStore instance 
            // for getting an array of the subscribed event handlers.
            MethodInfo getRoutedEventHandlers = eventHandlersStore.GetType().GetMethod(
                "GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            RoutedEventHandlerInfo[] routedEventHandlers = 
                (RoutedEventHandlerInfo[])getRoutedEventHandlers?.Invoke(
                eventHandlersStore, new object[] { routedEvent });

            // Return the array.
            return routedEventHandlers;
        }

        private void RemoveClickEvent(Button b)
        {
            // Removes handlers from every source, including any attached to these buttons by other
            // code.
            var handlers = GetRoutedEventHandlers(b, ButtonBase.ClickEvent); 
            
            if (handlers is null)
                return;

            foreach (var handler in handlers)
                b.Click -= handler.Handler as RoutedEventHandler;
        }


        private void PrevCateButton_Click(object sender, RoutedEventArgs e)
        {
            // The target page may not exist; RenderCategory wraps it around.
            RenderCategory(currentPage - 1);
        }

        private void NextCateButton_Click(object sender, RoutedEventArgs e)
        {
            RenderCategory(currentPage + 1);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
