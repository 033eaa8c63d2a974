using System.Reflection;
using System.Windows;
using MahApps.Metro.Controls;

namespace SOSClickForOffice.WPF
{
    /// <summary>
    /// Interaction logic for AboutUsWindow.xaml
    /// </summary>
    public partial class AboutUsWindow : MetroWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AboutUsWindow"/> class.
        /// </summary>
        public AboutUsWindow()
        {
            InitializeComponent();
            this.lblVersion.Content = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Handles the Click event of the Close Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
