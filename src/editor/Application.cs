/*
 * App builds the main window and then the layout window, which takes the main window as its owner.
 * It then creates a blank KmfDocument and attaches it to both windows, so each one observes it and
 * redraws from it.
 */
using System.Windows;
using System.Windows.Controls;


namespace zalrerix.editor {


    public partial class App : Application {

        /*
         * fields
         */
        KmfDocument  document;
        MainWindow   view;
        LayoutWindow layout_window;

        /*
         * startup
         */
        private void Application_Startup(object sender, StartupEventArgs e) {
            this.view = new MainWindow(this);
            this.view.Show();
            this.layout_window = new LayoutWindow(this, this.view);
            // new_document attaches to both windows, so it must run after both have been
            // constructed.
            this.new_document();
            this.layout_window.Show();
            return;
        }
        
        /*
         * commands
         */
        public
        void new_document() {
            this.document = new KmfDocument();
            this.view.attach(this.document);
            this.layout_window.attach(this.document);
        }
        public
        void load_document(string file_name) {
            // Loading fills the current document object in place, so the windows stay attached and
            // nothing is re-attached here.
            this.document.Open(file_name);
        }

        public
        void toggle_layout_window(MenuItem item) {
            if (item.IsChecked)
                this.layout_window.Show();
            else
                this.layout_window.Hide();
            return;
        }
    }
}
