/*
 * FilePropertyDialogViewModel holds a document's description, layout number and separate-shift
 * value, and raises change notices so that bindings refresh. FilePropertyDialog binds to that
 * model. It copies Layout into two radio buttons when it opens and writes the checked one back
 * when OK is pressed.
 */
using System.Windows;
using System.Windows.Controls;

namespace zalrerix.editor {
    public class FilePropertyDialogViewModel : ViewModelBase {
        /*
         * メンバ変数
         */
        string _description;
        int    _layout;
        int    _useSeparateShift;

        /*
         * プロパティ
         */
        public string Description {
            get { return this._description; }
            set {
                this._description = value;
                this.OnPropertyChanged("Description");
            }
        }
        public int Layout {
            get { return this._layout; }
            set {
                this._layout = value;
                this.OnPropertyChanged("Layout");
            }
        }
        public int UseSeparateShift {
            get { return this._useSeparateShift; }
            set {
                this._useSeparateShift = value;
                this.OnPropertyChanged("UseSeparateShift");
            }
        }
        /*
         * コンストラクタ
         */
        public FilePropertyDialogViewModel()
        {
            return;
        }
    }

    /// <summary>
    /// FilePropertyDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class FilePropertyDialog : Window {
        public FilePropertyDialog(Window owner, FilePropertyDialogViewModel model) {
            this.Owner = owner;
            this.DataContext = model;
            // jp106 and us101 are created by InitializeComponent, so they are set only after it
            // has run.
            this.InitializeComponent();
            // Layout is 0 for JP106 and 1 for US101; any other value checks neither radio.
            this.jp106.IsChecked = (model.Layout == 0);
            this.us101.IsChecked = (model.Layout == 1);
            return;
        }
        private void okButton_Click(object sender, RoutedEventArgs e) {
            var model = (FilePropertyDialogViewModel)this.DataContext;
            // If neither radio is checked, Layout keeps its old value; for example, 5 stays 5.
            if (this.jp106.IsChecked == true) model.Layout = 0;
            if (this.us101.IsChecked == true) model.Layout = 1;
            // DialogResult true tells the ShowDialog caller that OK was chosen, as opposed to
            // closing the window.
            this.DialogResult = true;
            this.Close();
            return;
        }
    }
}
