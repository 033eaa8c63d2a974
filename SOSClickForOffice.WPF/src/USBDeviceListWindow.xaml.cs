using System.Windows;
using MahApps.Metro.Controls;

namespace SOSClickForOffice.WPF
{
    /// <summary>
    /// Interaction logic for USBDeviceListWindow.xaml
    /// </summary>
    public partial class USBDeviceListWindow : MetroWindow
    {
        /// <summary>
        /// The is clicked on cancel
        /// </summary>
        public bool IsClickedOnCancel = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="USBDeviceListWindow"/> class. The caller
        /// fills lvUsbList with DriveInfo items; its SelectedValue is the chosen drive's root path.
        /// </summary>
        public USBDeviceListWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Click event of the OK Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the Cancel Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsClickedOnCancel = true;
            this.Close();
        }
    }
}
