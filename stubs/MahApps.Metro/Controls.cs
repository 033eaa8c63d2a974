// Stand-in for the MahApps.Metro package, which NuGet does not serve here: only the members that
// the dialogs of SOSClickForOffice.WPF use, built on plain WPF controls. On Windows the
// MahApps.Metro 2.x package takes its place.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A plain window.
    /// </summary>
    public class MetroWindow : Window
    {
    }

    /// <summary>
    /// A check box whose state is IsOn. Toggled is raised whenever IsOn changes.
    /// </summary>
    public class ToggleSwitch : CheckBox
    {
        public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register(nameof(IsOn), typeof(bool), typeof(ToggleSwitch),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOnChanged));

        public static readonly RoutedEvent ToggledEvent = EventManager.RegisterRoutedEvent(nameof(Toggled), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));

        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

        public object OnContent { get; set; }

        public object OffContent { get; set; }

        public event RoutedEventHandler Toggled
        {
            add { AddHandler(ToggledEvent, value); }
            remove { RemoveHandler(ToggledEvent, value); }
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            Content = IsOn ? OnContent : OffContent;
        }

        protected override void OnToggle()
        {
            IsOn = !IsOn;
        }

        private static void OnIsOnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var toggleSwitch = (ToggleSwitch)d;
            toggleSwitch.IsChecked = toggleSwitch.IsOn;
            toggleSwitch.Content = toggleSwitch.IsOn ? toggleSwitch.OnContent : toggleSwitch.OffContent;
            toggleSwitch.RaiseEvent(new RoutedEventArgs(ToggledEvent));
        }
    }

    /// <summary>
    /// A text box holding a number of at least Minimum; empty text is a null Value.
    /// </summary>
    public class NumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double?), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum { get; set; } = double.MinValue;

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            double number;
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                Value = number < Minimum ? Minimum : number;
            else
                Value = null;
            Text = System.Convert.ToString(Value, CultureInfo.CurrentCulture);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numericUpDown = (NumericUpDown)d;
            numericUpDown.Text = System.Convert.ToString(numericUpDown.Value, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// A button that opens its Items as a menu.
    /// </summary>
    public class DropDownButton : Button
    {
        private readonly ContextMenu menu = new ContextMenu();

        public ItemCollection Items
        {
            get { return menu.Items; }
        }

        protected override void OnClick()
        {
            base.OnClick();
            menu.PlacementTarget = this;
            menu.IsOpen = true;
        }
    }
}
