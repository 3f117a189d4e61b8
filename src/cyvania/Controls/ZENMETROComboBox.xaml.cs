/*
 * Wraps a WPF ComboBox named MainComboBox and restyles it from plain brush and size properties. On
 * each Loaded event, SetStyle fills placeholder tokens in a XAML control template string with
 * colour and number text and parses it into the combo box's template. AddComboBoxItem adds one
 * styled ComboBoxItem per call and stores its optional data object in a list that runs in step
 * with the items. A dictionary maps each non-null data object to its index, so a selection can be
 * read or set by index, text or data. ClearItems resets all three stores together and mutes the
 * forwarded SelectionChanged event while it does so.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace cyvania.Controls
{
    /// <summary>
    /// ZENMETROComboBox.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZENMETROComboBox : UserControl
    {
        /// <summary>
        /// One entry per AddComboBoxItem call, null included, so entry i belongs to
        /// MainComboBox.Items[i]; GetSelectedItemData relies on that alignment.
        /// </summary>
        private readonly List<object> dataList = new List<object>();
        /// <summary>
        /// Maps a data object to its item index using the object's Equals and GetHashCode. If the
        /// same data is added twice, the later index overwrites the earlier one, so SelectValue
        /// picks the later item.
        /// </summary>
        private readonly Dictionary<object, int> mapper = new Dictionary<object, int>();
        /// <summary>
        /// Next index to hand out; it stays equal to dataList.Count because both grow together and
        /// ClearItems resets both.
        /// </summary>
        private int itemCount = 0;

        /// <summary>
        /// The brush and size properties are plain CLR properties, not dependency properties. Their
        /// values are read only when SetStyle or AddComboBoxItem runs, so a change made later does
        /// not restyle parts that are already built.
        /// </summary>
        [Category("LayoutColor")]
        [Description("ComboBoxItemForeground")]
        public Brush ComboBoxItemForeground { get; set; } = new SolidColorBrush(Colors.Black);

        [Category("LayoutColor")]
        [Description("ComboBoxBackground")]
        public Brush ComboBoxBackground { get; set; } = new SolidColorBrush(Colors.White);

        [Category("LayoutColor")]
        [Description("ComboBoxToggleBackground")]
        public Brush ComboBoxToggleBackground { get; set; } = new SolidColorBrush(Colors.White);

        [Category("LayoutColor")]
        [Description("ComboBoxItemPanelBackground")]
        public Brush ComboBoxItemPanelBackground { get; set; } = new SolidColorBrush(Colors.White);

        [Category("LayoutColor")]
        [Description("ComboBoxItemBackground")]
        public Brush ComboBoxItemBackground { get; set; } = new SolidColorBrush(Colors.White);

        [Category("LayoutColor")]
        [Description("ComboBoxToggleIconColor")]
        public Brush ComboBoxToggleIconColor { get; set; } = new SolidColorBrush(Colors.Black);

        [Category("LayoutColor")]
        [Description("ComboBoxToggleIconBackgroundColor")]
        public Brush ComboBoxToggleIconBackgroundColor { get; set; } = new SolidColorBrush(Colors.White);

        [Category("LayoutColor")]
        [Description("ComboBoxForeground")]
        public Brush ComboBoxForeground
        {
            // Forwards straight to the inner combo box, so unlike the template-based brushes it
            // takes effect at once.
            get => this.MainComboBox.Foreground;
            set => this.MainComboBox.Foreground = value;
        }

        /// <summary>
        /// Used twice in SetStyle: as a uniform corner radius on the outer borders, and on the left
        /// corners only of the inner background border. For example, 3 gives "3" and "3, 0, 0, 3".
        /// </summary>
        [Category("LayoutStyle")]
        [Description("ComboBoxRadius")]
        public double ComboBoxRadius { get; set; } = 3;

        /// <summary>
        /// Read by AddComboBoxItem when each item is built, so set this and the font size before
        /// adding items.
        /// </summary>
        [Category("LayoutStyle")]
        [Description("ComboBoxItemHeight")]
        public double ComboBoxItemHeight { get; set; } = 30;

        [Category("LayoutStyle")]
        [Description("ComboBoxItemFontSize")]
        public double ComboBoxItemFontSize { get; set; } = 13;

        [Category("LayoutStyle")]
        [Description("ComboBoxFontSize")]
        public double ComboBoxFontSize
        {
            // Forwards to the inner combo box like ComboBoxForeground, so it applies immediately.
            get => this.MainComboBox.FontSize;
            set => this.MainComboBox.FontSize = value;
        }

        /// <summary>
        /// Fixed width of the right-hand template column that holds the arrow; the first column
        /// takes the rest.
        /// </summary>
        [Category("LayoutStyle")]
        [Description("ComboBoxToggleButtonWidth")]
        public double ComboBoxToggleButtonWidth { get; set; } = 35;

        /// <summary>
        /// Starts with an empty delegate so that Invoke in MainComboBox_SelectionChanged works even
        /// with no subscribers.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged = delegate
        {
        };

        /// <summary>
        /// Set to true only while ClearItems empties a list that had items, so selection changes
        /// caused by the clear are not forwarded.
        /// </summary>
        private bool isClearChanged = false;

        public ZENMETROComboBox()
        {
            this.InitializeComponent();
            Manager.Ins.cslog.EventsLog(this.MainForm, this.GetType().Name);

            // The template is built on Loaded rather than in the constructor, so property values
            // assigned after construction (for example, from markup) are in place by then. The
            // handler runs on every Loaded event and rebuilds the template each time.
            this.Loaded += delegate(object sender, RoutedEventArgs args)
            {
                SetStyle();
            };
        }

        /// <summary>
        /// Builds a ComboBox template as text: a toggle button bound two-way to IsDropDownOpen, a
        /// content presenter for the selected item, a hidden editable TextBox shown only when
        /// IsEditable is true, and a popup whose StackPanel hosts the items. It then swaps in the
        /// current property values.
        /// </summary>
        private void SetStyle()
        {
            var xamlStr = @"
                <ControlTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                                 xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                                 TargetType=""{x:Type ComboBox}"">
                    <Grid>
                        <ToggleButton Name=""MainToggleButton"" Grid.Column=""2"" Focusable=""false"" IsChecked=""{Binding Path=IsDropDownOpen,Mode=TwoWay,RelativeSource={RelativeSource TemplatedParent}}"" ClickMode=""Press"">
                            <ToggleButton.Template>
                                <ControlTemplate TargetType=""{x:Type ToggleButton}"">
                                    <Border CornerRadius=""__COMBOBOX_RADIUS1__"">
                                        <Grid>
                                            <Grid.ColumnDefinitions>
                                                <ColumnDefinition />
                                                <ColumnDefinition Width=""__COMBOBOX_TOGGLE_BUTTON_WIDTH__"" />
                                            </Grid.ColumnDefinitions>
                                            <Border x:Name=""ComboBackBorder"" Grid.ColumnSpan=""2"" CornerRadius=""__COMBOBOX_RADIUS1__"" Background=""__COMBOBOX_TOGGLE_BACKGROUND__"" BorderBrush=""#FFFFFFFF"" BorderThickness=""0""/>
                                            <Border Grid.Column=""0"" CornerRadius=""__COMBOBOX_RADIUS2__"" Margin=""0"" Background=""__COMBOBOX_BACKGROUND__"" BorderBrush=""#FF97A0A5"" BorderThickness=""0,0,0,0"" />
                                            <Grid Grid.Column=""1"" Background=""__COMBOBOX_TOGGLE_ICON_BACKGROUND__"" Margin=""4"">
                                                <Grid.ColumnDefinitions>
                                                    <ColumnDefinition Width=""1*"" />
                                                    <ColumnDefinition Width=""1.7*"" />
                                                    <ColumnDefinition Width=""1*"" />
                                                </Grid.ColumnDefinitions>
                                                <Path Grid.Column=""1"" x:Name=""Arrow"" Fill=""__COMBOBOX_TOGGLE_ICON_COLOR__"" HorizontalAlignment=""Center"" VerticalAlignment=""Center"" Data=""M2,0 L10,0 L6,6 z"" Stretch=""Uniform""/>
                                            </Grid>
                                        </Grid>
                                    </Border>
                                </ControlTemplate>
                            </ToggleButton.Template>
                        </ToggleButton>
                        
                        <ContentPresenter Name=""ContentSite"" IsHitTestVisible=""False""  Content=""{TemplateBinding SelectionBoxItem}""
                        ContentTemplate=""{TemplateBinding SelectionBoxItemTemplate}""
                        ContentTemplateSelector=""{TemplateBinding ItemTemplateSelector}""
                        Margin=""3,3,23,3""
                        VerticalAlignment=""Center""
                        HorizontalAlignment=""Left"" />
                        <TextBox x:Name=""PART_EditableTextBox"" Style=""{x:Null}"" VerticalAlignment=""Center"" Margin=""3,3,23,3"" Padding=""5,0,0,0"" Focusable=""True"" Background=""#FF3F3F3F"" Foreground=""Green"" Visibility=""Hidden"" IsReadOnly=""{TemplateBinding IsReadOnly}"">
                            <TextBox.Template>
                                <ControlTemplate TargetType=""{x:Type TextBox}"">
                                    <Border x:Name=""PART_ContentHost"" Padding=""5,0,0,0"" Focusable=""False"" Background=""{TemplateBinding Background}"" />
                                </ControlTemplate>
                            </TextBox.Template>
                        </TextBox>
                        <Popup 
                        Name=""Popup""
                        Placement=""Bottom""
                        IsOpen=""{TemplateBinding IsDropDownOpen}""
                        AllowsTransparency=""True"" 
                        Focusable=""False""
                        PopupAnimation=""Slide"">
                            <Grid Name=""DropDown"" SnapsToDevicePixels=""True"" MinWidth=""{TemplateBinding ActualWidth}"" MaxHeight=""{TemplateBinding MaxDropDownHeight}"">
                                <Border x:Name=""DropDownBorder"" Background=""__COMBOBOX_ITEM_PANEL_BACKGROUND__"" BorderThickness=""0"" BorderBrush=""#00000000""/>
                                <ScrollViewer Margin=""4,6,4,6"" SnapsToDevicePixels=""True"">
                                    <StackPanel IsItemsHost=""True"" KeyboardNavigation.DirectionalNavigation=""Contained"" />
                                </ScrollViewer>
                            </Grid>
                        </Popup>
                    </Grid>
                    <ControlTemplate.Triggers>
                        <Trigger Property=""HasItems"" Value=""false"">
                            <Setter TargetName=""DropDownBorder"" Property=""MinHeight"" Value=""95""/>
                        </Trigger>
                        <Trigger Property=""IsEnabled"" Value=""false"">
                            <Setter Property=""Foreground"" Value=""#888888""/>
                        </Trigger>
                        <Trigger Property=""IsGrouping"" Value=""true"">
                            <Setter Property=""ScrollViewer.CanContentScroll"" Value=""false""/>
                        </Trigger>
                        <Trigger SourceName=""Popup"" Property=""Popup.AllowsTransparency"" Value=""true"">
                            <Setter TargetName=""DropDownBorder"" Property=""CornerRadius"" Value=""0""/>
                            <Setter TargetName=""DropDownBorder"" Property=""Margin"" Value=""0,0,0,0""/>
                        </Trigger>
                        <Trigger Property=""IsEditable""  Value=""true"">
                            <Setter Property=""IsTabStop"" Value=""false""/>
                            <Setter TargetName=""PART_EditableTextBox"" Property=""Visibility"" Value=""Visible""/>
                            <Setter TargetName=""ContentSite"" Property=""Visibility"" Value=""Hidden""/>
                        </Trigger>
                    </ControlTemplate.Triggers>
                </ControlTemplate>
            ";

            // Only a colour fits in the template text, so non-solid brushes convert to Transparent.
            xamlStr = ReplaceProperty(xamlStr, "__COMBOBOX_BACKGROUND__", ConvertToHexColor(ComboBoxBackground));
            xamlStr = ReplaceProperty(xamlStr, "__COMBOBOX_TOGGLE_BACKGROUND__", ConvertToHexColor(ComboBoxToggleBackground));
            xamlStr = ReplaceProperty(xamlStr, "__COMBOBOX_ITEM_PANEL_BACKGROUND__", ConvertToHexColor(ComboBoxItemPanelBackground));

            xamlStr = ReplaceProperty(xamlStr, "__COMBOBOX_TOGGLE_ICON_COLOR__", ConvertToHexColor(ComboBoxToggleIconColor));
            xamlStr = ReplaceProperty(xamlStr, "__COMBOBOX_TOGGLE_ICON_BACKGROUND__", ConvertToHexColor(ComboBoxToggleIconBackgroundColor));
            // Invariant culture keeps '.' as the decimal separator that XAML parsing expects; 35.5
            // stays "35.5" rather than "35,5" under a comma-decimal culture.
            xamlStr = ReplaceProperty(xamlStr, "__COMBOBOX_TOGGLE_BUTTON_WIDTH__", ComboBoxToggleButtonWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xamlStr = ReplaceProperty(xamlStr, "__COMBOBOX_RADIUS1__", FormattableString.Invariant($"{ComboBoxRadius}"));
            // CornerRadius order is top-left, top-right, bottom-right, bottom-left, so only the
            // left corners of the background are rounded where it meets the toggle column.
            xamlStr = ReplaceProperty(xamlStr, "__COMBOBOX_RADIUS2__", FormattableString.Invariant($"{ComboBoxRadius}, 0, 0, {ComboBoxRadius}"));

            // Any substituted value that makes invalid markup surfaces here as a XamlReader.Parse
            // exception, at Loaded time.
            ControlTemplate template = (ControlTemplate)XamlReader.Parse(xamlStr);
            this.MainComboBox.Template = template;
            this.MainComboBox.Padding = new Thickness(7, 0, 0, 0);
        }

        /// <summary>
        /// Each call builds a fresh Style that captures the item height, font size, background and
        /// foreground values current at that moment. The name becomes the item's displayed Content,
        /// and data is what GetSelectedItemData and SelectValue work with.
        /// </summary>
        public void AddComboBoxItem(string name, object data = null)
        {
            // Data is appended even when it is null to keep indexes aligned; a null is never put
            // in mapper, so SelectValue cannot find it.
            this.dataList.Add(data);
            if (data != null) this.mapper[data] = this.itemCount;
            this.itemCount++;

            Style cbtStyle = new Style(typeof(ComboBoxItem));
            cbtStyle.Setters.Add(new Setter(SnapsToDevicePixelsProperty, true));
            cbtStyle.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(4, 0, 0, 0)));
            cbtStyle.Setters.Add(new Setter(OverridesDefaultStyleProperty, false));
            cbtStyle.Setters.Add(new Setter(HeightProperty, this.ComboBoxItemHeight));
            cbtStyle.Setters.Add(new Setter(Control.FontSizeProperty, this.ComboBoxItemFontSize));
            cbtStyle.Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center));
            cbtStyle.Setters.Add(new Setter(Control.BackgroundProperty, this.ComboBoxItemBackground));
            cbtStyle.Setters.Add(new Setter(Control.ForegroundProperty, this.ComboBoxItemForeground));

            ControlTemplate tem = new ControlTemplate(typeof(ComboBoxItem));
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border)) { Name = "Border" };
            border.SetValue(Border.PaddingProperty, new Thickness(2));
            border.SetValue(Border.SnapsToDevicePixelsProperty, true);

            FrameworkElementFactory tbk = new FrameworkElementFactory(typeof(TextBlock));
            tbk.SetBinding(TextBlock.TextProperty, new Binding("Content") { RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
            tbk.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            border.AppendChild(tbk);

            tem.VisualTree = border;
            ComboBoxItem cbt = new ComboBoxItem();
            // Hover sets a black brush at alpha 100 of 255, which darkens the item.
            cbt.MouseEnter += delegate(object sender, MouseEventArgs e)
            {
                ((ComboBoxItem)sender).Background = new SolidColorBrush(Color.FromArgb(100, 0, 0, 0));
            };
            // Reads ComboBoxItemBackground when the pointer leaves, not when the item was built,
            // so a later change to that property appears on leave even though the item's style
            // kept the old brush.
            cbt.MouseLeave += delegate(object sender, MouseEventArgs e)
            {
                ((ComboBoxItem)sender).Background = this.ComboBoxItemBackground;
            };
            cbt.Style = cbtStyle;
            cbt.Content = name;
            this.MainComboBox.Items.Add(cbt);
        }

        /// <summary>
        /// Returns the brush colour as #AARRGGBB, e.g. opaque white gives "#FFFFFFFF". Returns
        /// "Transparent" for any brush that is not a SolidColorBrush.
        /// </summary>
        private string ConvertToHexColor(Brush brush)
        {
            SolidColorBrush solidColorBrush = brush as SolidColorBrush;
            if (solidColorBrush == null)
            {
                return "Transparent";
            }

            var color = solidColorBrush.Color;
            // X2 writes each byte as two uppercase hex digits with zero padding. For example,
            // A=255, R=0, G=128, B=10 gives "#FF00800A".
            return "#" + color.A.ToString("X2") + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        private String ReplaceProperty(String str, String propertyName, String toProperty)
        {
            // Replaces every occurrence with an ordinal match, which matters because
            // __COMBOBOX_RADIUS1__ appears twice in the template.
            return str.Replace(propertyName, toProperty);
        }

        public int GetSelectedIndex()
        {
            // Returns -1 when nothing is selected.
            return this.MainComboBox.SelectedIndex;
        }

        /// <summary>
        /// 이 방식은 ZENMETROComboBox에 텍스트를 데이터로 지정했을 때만 사용한다.
        /// </summary>
        public object GetSelectedValue()
        {
            // Returns the item's Content, which is the name string passed to AddComboBoxItem, not
            // the data object.
            if (this.MainComboBox.SelectedItem is ComboBoxItem cbt)
            {
                return cbt.Content;
            }
            else return null;
        }

        public ComboBoxItem GetSelectedItem()
        {
            return this.MainComboBox.SelectedItem as ComboBoxItem;
        }

        public object GetSelectedItemData()
        {
            // Indexes dataList by the selected position, which is correct only while every item
            // came through AddComboBoxItem. This can return null both for no selection and for an
            // item added without data.
            if (this.MainComboBox.SelectedIndex > -1) return this.dataList[this.MainComboBox.SelectedIndex];
            else return null;
        }

        public string GetSelectedItemText()
        {
            if (this.MainComboBox.SelectedIndex > -1)
            {
                ComboBoxItem cbt = this.MainComboBox.SelectedItem as ComboBoxItem;
                // The null-conditional covers a selected item that is not a ComboBoxItem; the
                // Content of an item created here is its name string.
                return cbt?.Content.ToString();
            }
            else
            {
                return null;
            }
        }

        public void SelectIndex(int index)
        {
            // An out-of-range index is ignored without an exception, and the current selection
            // stays as it was.
            if (index >= 0 && index < this.MainComboBox.Items.Count)
            {
                this.MainComboBox.SelectedIndex = index;
            }
        }

        public void SelectedClear()
        {
            // Clearing a non-empty selection raises SelectionChanged, and this is forwarded
            // because isClearChanged is false here.
            this.MainComboBox.SelectedIndex = -1;
        }

        public void SelectValue(object value)
        {
            // A null or unknown value leaves the selection unchanged. When a value was added more
            // than once, the later item is selected.
            if(value != null)
                if (mapper.ContainsKey(value)) this.MainComboBox.SelectedIndex = mapper[value];
        }

        public void SelectItem(string text)
        {
            // Linear scan with ordinal string equality. The first match wins, so with duplicate
            // names the earliest item is selected, and no match leaves the selection unchanged.
            for (int i = 0; i < this.MainComboBox.Items.Count; i++)
            {
                ComboBoxItem cbt = this.MainComboBox.Items[i] as ComboBoxItem;
                if (cbt != null && cbt.Content.ToString() == text)
                {
                    this.MainComboBox.SelectedIndex = i;
                    return;
                }
            }
        }

        public void ClearItems()
        {
            // The flag is set only when there was data to clear. Emptying Items while something is
            // selected raises SelectionChanged synchronously inside this method, and the handler
            // then drops it.
            if (this.dataList.Count > 0)
            {
                this.isClearChanged = true;
            }

            this.dataList.Clear();
            this.mapper.Clear();
            this.itemCount = 0;
            this.MainComboBox.Items.Clear();

            // Reset after the synchronous clear so that later user selections are forwarded again.
            this.isClearChanged = false;
        }

        private void MainComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Swallows only the changes raised by ClearItems; every other change goes to
            // subscribers.
            if (this.isClearChanged)
            {
                return;
            }

            // Forwards the original sender, which is the inner MainComboBox rather than this user
            // control.
            SelectionChanged.Invoke(sender, e);
        }
    }
}
