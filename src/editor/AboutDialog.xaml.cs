/*
 * Code-behind for the About dialog, which shows the application title and the running assembly's
 * version and closes when OK is pressed.
 */
using System.Reflection;
using System.Windows;

namespace zalrerix.editor {
    /// <summary>
    /// AboutDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AboutDialog : Window {
        public AboutDialog(Window owner) {
            // This sets the owner before the window is shown, so WPF keeps the dialog above that
            // window and closes it along with that window.
            this.Owner = owner;
            this.InitializeComponent();
            this.title_text.Text   = Properties.Resources.ApplicationTitle;
            this.version_text.Text = "バージョン " + Assembly.GetExecutingAssembly().GetName().Version;
            return;
        }
        private void okButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
            return;
        }
    }
}
