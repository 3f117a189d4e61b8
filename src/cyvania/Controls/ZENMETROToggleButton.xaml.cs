/*
 * Three-way selector built from three buttons, the third of which stays hidden until a
 * third-button property is set. A click writes ToggleState, which records the choice and repaints
 * through ChangeState. It raises OnChangeState only when the choice actually changes. ChangeState
 * works in one of two modes. With IsImageToggle it swaps each button's image between its
 * unselected and selected source through the image dependency properties, whose change callbacks
 * put a new Image into the button. Otherwise it recolours the buttons with the normal and selected
 * brushes. GetValue turns the current choice into the chosen button's Tag text, or null when
 * nothing is chosen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace cyvania.Controls
{
    /// <summary>
    /// ZENMETROToggleButton.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZENMETROToggleButton : UserControl
    {
        public ZENMETROToggleButton()
        {
            // Every setter below reaches into FirstToggle, SecondToggle, ThirdToggle or MainForm,
            // so they work only after InitializeComponent has created those elements.
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);
        }

        /// <summary>
        /// Chooses the mode of ChangeState: true swaps images, false swaps brushes. It is read on
        /// every repaint, so a change takes effect at the next ToggleState assignment.
        /// </summary>
        [System.ComponentModel.Category("ToggleState")]
        [System.ComponentModel.Description("IsImageToggle")]
        public bool IsImageToggle { get; set; } = false;
        private string variant;

        /// <summary>
        /// "Outline" draws the buttons as outlines: a clear fill with a border in the selected
        /// colour, the selected button still filled. Any other value keeps the filled look.
        /// </summary>
        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("Variant")]
        public string Variant
        {
            get
            {
                return variant;
            }
            set
            {
                variant = value;
                // Any value other than Outline is only stored and changes nothing on screen.
                if (value != "Outline")
                    return;
                foreach (Button toggle in new[] { FirstToggle, SecondToggle, ThirdToggle })
                {
                    // Borders take the selected brush as it is at this moment, so a later
                    // ToggleSelectedBackground does not reach them. When both are given, set that
                    // brush before Variant.
                    toggle.BorderBrush = selectedBackground;
                    toggle.BorderThickness = new Thickness(1);
                }
                // This goes through the ToggleBackground setter, which also replaces the
                // remembered normal background, so unselected buttons stay clear after every
                // repaint. ChangeState then paints the current choice filled.
                ToggleBackground = Brushes.Transparent;
                ChangeState();
            }
        }


        [System.ComponentModel.Category("ToggleButtonLayout")]
        [System.ComponentModel.Description("FirstToggleMargin")]
        public Thickness FirstToggleMargin
        {
            get
            {
                return FirstToggle.Margin;
            }
            set
            {
                FirstToggle.Margin = value;
            }
        }
        /// <summary>
        /// Parameterless overload beside DependencyObject.GetValue(DependencyProperty), which
        /// ToggleCornerRadius still calls. Example: with SecondToggleValue set to the string "B"
        /// and ToggleState Second, it returns "B". With ToggleState None it returns null without
        /// reading any Tag.
        /// </summary>
        public string GetValue()
        {
            if (state.Equals(EState.None))
                return null;
            else if (state.Equals(EState.First))
            {
                return FirstToggleValue.ToString();
            }
            else if (state.Equals(EState.Second))
            {
                return SecondToggleValue.ToString();
            }
            else
            {
                return ThirdToggleValue.ToString();
            }
        }

        [System.ComponentModel.Category("ToggleButtonLayout")]
        [System.ComponentModel.Description("ThirdToggleMargin")]
        public Thickness ThirdToggleMargin
        {
            get
            {
                return ThirdToggle.Margin;
            }
            set
            {
                ThirdToggle.Margin = value;
                // Any margin, text, image or value set for the third button reveals it through
                // AddColumnDefinition.
                AddColumnDefinition();
            }
        }

        [System.ComponentModel.Category("ToggleButtonLayout")]
        [System.ComponentModel.Description("SecondToggleMargin")]
        public Thickness SecondToggleMargin
        {
            get
            {
                return SecondToggle.Margin;
            }
            set
            {
                SecondToggle.Margin = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("FirstToggleImage")]
        public ImageSource FirstToggleImage
        {
            get
            {
                // Returns the unselected image kept in the field, not the dependency property.
                // ChangeState swaps that property to the selected image while this button is
                // chosen.
                return defaultFirstImage;
            }
            set
            {
                // Setting the dependency property first puts the image into the button at once
                // through OnFirstToggleImageChanged. The field then remembers it as the unselected
                // image for ChangeState.
                SetValue(FirstToggleImageProperty, value);
                defaultFirstImage = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("ThirdToggleImage")]
        public ImageSource ThirdToggleImage
        {
            get
            {
                return defaultThirdImage;
            }
            set
            {
                // Works like FirstToggleImage and also reveals the third button.
                SetValue(ThirdToggleImageProperty, value);
                AddColumnDefinition();
                defaultThirdImage = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("SecondToggleImage")]
        public ImageSource SecondToggleImage
        {
            get
            {
                return defaultSecondImage;
            }
            set
            {
                SetValue(SecondToggleImageProperty, value);
                defaultSecondImage = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("FirstToggleSelectedImage")]
        public ImageSource FirstToggleSelectedImage
        {
            get
            {
                return selectedFirstImage;
            }
            set
            {
                // Only stored; it appears when ChangeState next runs with IsImageToggle true and
                // this button chosen.
                selectedFirstImage = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("ThirdoggleSelectedImage")]
        public ImageSource ThirdToggleSelectedImage
        {
            get
            {
                return selectedThirdImage;
            }
            set
            {
                selectedThirdImage = value;
                AddColumnDefinition();
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("SecondToggleSelectedImage")]
        public ImageSource SecondToggleSelectedImage
        {
            get
            {
                return selectedSecondImage;
            }
            set
            {
                selectedSecondImage = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("FirstToggleText")]
        public string FirstToggleText
        {
            get
            {
                // Reads back null once the content is an Image, as after an image has been set.
                return FirstToggle.Content as string;
            }
            set
            {
                // Replaces any image content; a later image change puts an Image back.
                FirstToggle.Content = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("ThirdToggleText")]
        public string ThirdToggleText
        {
            get
            {
                return ThirdToggle.Content as string;
            }
            set
            {
                ThirdToggle.Content = value;
                AddColumnDefinition();
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("SecondToggleText")]
        public string SecondToggleText
        {
            get
            {
                return SecondToggle.Content as string;
            }
            set
            {
                SecondToggle.Content = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("FirstToggleValue")]
        public object FirstToggleValue
        {
            get
            {
                // A Tag that is not a string reads back as null, even though the setter accepts
                // any object.
                return FirstToggle.Tag as string;
            }
            set
            {
                FirstToggle.Tag = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("ThirdToggleValue")]
        public object ThirdToggleValue
        {
            get
            {
                return ThirdToggle.Tag as string;
            }
            set
            {
                ThirdToggle.Tag = value;
                AddColumnDefinition();
            }
        }

        [System.ComponentModel.Category("ToggleButtonContent")]
        [System.ComponentModel.Description("SecondToggleValue")]
        public object SecondToggleValue
        {
            get
            {
                return SecondToggle.Tag as string;
            }
            set
            {
                SecondToggle.Tag = value;
            }
        }

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleFontSize")]
        public double ToggleFontSize
        {
            get
            {
                // Reads only the first button; the setter keeps all three equal.
                return FirstToggle.FontSize;
            }
            set
            {
                FirstToggle.FontSize = value;
                SecondToggle.FontSize = value;
                ThirdToggle.FontSize = value;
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
                // Paints all three at once, the chosen one included; the selected brush returns on
                // the next ChangeState.
                FirstToggle.Background = value;
                SecondToggle.Background = value;
                ThirdToggle.Background = value;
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
                // Only stored; buttons pick it up at the next ChangeState, that is, the next
                // ToggleState assignment.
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
                FirstToggle.Foreground = value;
                SecondToggle.Foreground = value;
                ThirdToggle.Foreground = value;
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

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleFontSize")]
        public Style ToggleStyle
        {
            get
            {
                return FirstToggle.Style;
            }
            set
            {
                // A new style can bring a new template, and a corner radius set earlier is not
                // pushed into it again, so set the style before ToggleCornerRadius.
                FirstToggle.Style = value;
                SecondToggle.Style = value;
                ThirdToggle.Style = value;
            }
        }

        // 1. CornerRadius 속성 정의
        public static readonly DependencyProperty ToggleCornerRadiusProperty =
            DependencyProperty.Register(nameof(ToggleCornerRadius), typeof(CornerRadius), typeof(ZENMETROToggleButton),
                new PropertyMetadata(new CornerRadius(0), OnToggleCornerRadiusChanged));

        [System.ComponentModel.Category("ToggleButtonStyle")]
        [System.ComponentModel.Description("ToggleCornerRadius")]
        public CornerRadius ToggleCornerRadius
        {
            // Backed by a dependency property; its change callback pushes the value into each
            // button's template.
            get { return (CornerRadius)GetValue(ToggleCornerRadiusProperty); }
            set { SetValue(ToggleCornerRadiusProperty, value); }
        }

        /// <summary>
        /// None means no button is chosen. It is the starting state and makes GetValue return null.
        /// </summary>
        public enum EState
        {
            None,
            First,
            Second,
            Third
        }

        private EState state = EState.None;

        [System.ComponentModel.Category("ToggleState")]
        [System.ComponentModel.Description("ToggleState")]
        public EState ToggleState
        {
            get
            {
                return state;
            }
            set
            {
                // ChangeState runs on every assignment, so assigning the same value repaints
                // without raising OnChangeState. Clicking the already chosen button does exactly
                // this.
                EState old = state;
                state = value;
                ChangeState();
                if (old != value)
                {
                    OnChangeState(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Starts with an empty handler so ToggleState can raise it without a null check.
        /// </summary>
        public event EventHandler OnChangeState = (b, c) => { };


        /// <summary>
        /// The image properties hold what each button currently shows. Their callbacks fire only
        /// when the value really changes.
        /// </summary>
        public static readonly DependencyProperty FirstToggleImageProperty =
            DependencyProperty.Register(nameof(FirstToggleImage), typeof(ImageSource), typeof(ZENMETROToggleButton),
                new PropertyMetadata(null, OnFirstToggleImageChanged));


        public static readonly DependencyProperty SecondToggleImageProperty =
            DependencyProperty.Register(nameof(SecondToggleImage), typeof(ImageSource), typeof(ZENMETROToggleButton),
                new PropertyMetadata(null, OnSecondToggleImageChanged));

        public static readonly DependencyProperty ThirdToggleImageProperty =
            DependencyProperty.Register(nameof(ThirdToggleImage), typeof(ImageSource), typeof(ZENMETROToggleButton),
                new PropertyMetadata(null, OnThirdToggleImageChanged));

        /// <summary>
        /// Replaces the first button's content with a new Image. A null value is skipped, so the
        /// previous content stays until a non-null image arrives.
        /// </summary>
        private static void OnFirstToggleImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZENMETROToggleButton control = d as ZENMETROToggleButton;
            ImageSource newValue = e.NewValue as ImageSource;

            if (control != null && newValue != null)
            {
                control.FirstToggle.Content = new Image() { Source = newValue };
            }
        }

        /// <summary>
        /// Same as OnFirstToggleImageChanged, for the second button.
        /// </summary>
        private static void OnSecondToggleImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZENMETROToggleButton control = d as ZENMETROToggleButton;
            ImageSource newValue = e.NewValue as ImageSource;

            if (control != null && newValue != null)
            {
                control.SecondToggle.Content = new Image() { Source = newValue };
            }
        }

        /// <summary>
        /// Same as OnFirstToggleImageChanged, for the third button.
        /// </summary>
        private static void OnThirdToggleImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZENMETROToggleButton control = d as ZENMETROToggleButton;
            ImageSource newValue = e.NewValue as ImageSource;

            if (control != null && newValue != null)
            {
                control.ThirdToggle.Content = new Image() { Source = newValue };
            }
        }

        /// <summary>
        /// Runs only when the radius changes, so assigning the default of 0 never triggers it.
        /// </summary>
        private static void OnToggleCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZENMETROToggleButton control = d as ZENMETROToggleButton;
            if (control != null)
            {
                // ApplyTemplate makes sure each template is built, so FindName can find its parts
                // even before the control is shown.
                control.FirstToggle.ApplyTemplate();
                control.SecondToggle.ApplyTemplate();
                control.ThirdToggle.ApplyTemplate();
                var firstBorder = control.FirstToggle.Template.FindName("border", control.FirstToggle) as Border;
                var secondBorder = control.SecondToggle.Template.FindName("border", control.SecondToggle) as Border;
                var thirdBorder = control.ThirdToggle.Template.FindName("border", control.ThirdToggle) as Border;

                // Templates without an element named border are skipped and keep their corners.
                if(firstBorder != null)
                    firstBorder.CornerRadius = (CornerRadius)e.NewValue;
                if (secondBorder != null)
                    secondBorder.CornerRadius = (CornerRadius)e.NewValue;
                if (thirdBorder != null)
                    thirdBorder.CornerRadius = (CornerRadius)e.NewValue;
            }
        }

        /// <summary>
        /// Each call shows the third button and adds one star-width column, until the grid has
        /// three columns. From then on every call returns at once, so the many third-button setters
        /// can call it repeatedly.
        /// </summary>
        private void AddColumnDefinition()
        {
            int defCount = MainForm.ColumnDefinitions.Count;
            if (defCount == 3)
                return;

            ThirdToggle.Visibility = Visibility.Visible;
            ColumnDefinition def = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
            MainForm.ColumnDefinitions.Add(def);
        }

        private void ChangeState()
        {
            // Image mode: each branch sets all three image properties, so only the chosen button
            // shows its selected image. Example: state Second sets the first and third buttons to
            // their unselected images and the second to selectedSecondImage.
            if (IsImageToggle)
            {
                if (state.Equals(EState.First))
                {
                    SetValue(FirstToggleImageProperty, selectedFirstImage);
                    SetValue(SecondToggleImageProperty, defaultSecondImage);
                    SetValue(ThirdToggleImageProperty, defaultThirdImage);
                }
                else if (state.Equals(EState.Second))
                {
                    SetValue(FirstToggleImageProperty, defaultFirstImage);
                    SetValue(SecondToggleImageProperty, selectedSecondImage);
                    SetValue(ThirdToggleImageProperty, defaultThirdImage);
                }
                else if (state.Equals(EState.Third))
                {
                    SetValue(FirstToggleImageProperty, defaultFirstImage);
                    SetValue(SecondToggleImageProperty, defaultSecondImage);
                    SetValue(ThirdToggleImageProperty, selectedThirdImage);
                }
                else
                {
                    SetValue(FirstToggleImageProperty, defaultFirstImage);
                    SetValue(SecondToggleImageProperty, defaultSecondImage);
                    SetValue(ThirdToggleImageProperty, defaultThirdImage);
                }
            }
            else
            {
                // Brush mode reads the brushes through the properties at this moment, so any brush
                // set since the last repaint applies now.
                if (state.Equals(EState.First))
                {
                    FirstToggle.Background = ToggleSelectedBackground;
                    FirstToggle.Foreground = ToggleSelectedForeground;
                    SecondToggle.Background = ToggleBackground;
                    SecondToggle.Foreground = ToggleForeground;
                    ThirdToggle.Background = ToggleBackground;
                    ThirdToggle.Foreground = ToggleForeground;
                }
                else if (state.Equals(EState.Second))
                {
                    FirstToggle.Background = ToggleBackground;
                    FirstToggle.Foreground = ToggleForeground;
                    SecondToggle.Background = ToggleSelectedBackground;
                    SecondToggle.Foreground = ToggleSelectedForeground;
                    ThirdToggle.Background = ToggleBackground;
                    ThirdToggle.Foreground = ToggleForeground;
                }
                else if (state.Equals(EState.Third))
                {
                    FirstToggle.Background = ToggleBackground;
                    FirstToggle.Foreground = ToggleForeground;
                    SecondToggle.Background = ToggleBackground;
                    SecondToggle.Foreground = ToggleForeground;
                    ThirdToggle.Background = ToggleSelectedBackground;
                    ThirdToggle.Foreground = ToggleSelectedForeground;
                }
                else
                {
                    // None, or any value outside the named states, leaves all three buttons
                    // unselected.
                    FirstToggle.Background = ToggleBackground;
                    FirstToggle.Foreground = ToggleForeground;
                    SecondToggle.Background = ToggleBackground;
                    SecondToggle.Foreground = ToggleForeground;
                    ThirdToggle.Background = ToggleBackground;
                    ThirdToggle.Foreground = ToggleForeground;
                }
            }
        }

        /// <summary>
        /// Fallback brushes used until the matching property is set. Variant Outline replaces
        /// defaultBackground with a transparent brush.
        /// </summary>
        private Brush defaultBackground = new SolidColorBrush(Color.FromRgb(56,68,91));
        private Brush defaultForeground = new SolidColorBrush(Color.FromRgb(112,120,138));

        private Brush selectedBackground = new SolidColorBrush(Color.FromRgb(68,87,138));
        private Brush selectedForeground = new SolidColorBrush(Color.FromRgb(255,255,255));

        /// <summary>
        /// Unselected images, stored by the image property setters and restored by ChangeState.
        /// </summary>
        private ImageSource defaultFirstImage = null;
        private ImageSource defaultSecondImage = null;
        private ImageSource defaultThirdImage = null;

        /// <summary>
        /// Selected images, shown only in image mode and only for the chosen button.
        /// </summary>
        private ImageSource selectedFirstImage = null;
        private ImageSource selectedSecondImage = null;
        private ImageSource selectedThirdImage = null;
        

        /// <summary>
        /// Each click handler only assigns ToggleState; repainting and the change event happen in
        /// its setter.
        /// </summary>
        private void FirstToggle_Click(object sender, RoutedEventArgs e)
        {
            ToggleState = EState.First;
        }

        private void SecondToggle_Click(object sender, RoutedEventArgs e)
        {
            ToggleState = EState.Second;
        }

        private void ThirdToggle_Click(object sender, RoutedEventArgs e)
        {
            ToggleState = EState.Third;
        }
    }
}
