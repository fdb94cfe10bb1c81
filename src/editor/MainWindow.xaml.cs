/*
 * Main editor window that lists a document's key definitions as display lines and keeps that list
 * in step with the model through ModelUpdate notifications. attach subscribes to a KmfDocument,
 * points the key property dialog's apply event at it and fills the list. Later messages to OnNext
 * update, remove or rebuild lines through update_key_line, which matches lines by Location.
 * Selecting a line feeds the modeless key property dialog, and clicking a column header sorts the
 * list. Commands that replace or close the document first go through ConfirmAndSave. attach uses
 * the dialog created in OnLoaded, so it needs the window to have loaded first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;

namespace zalrerix.editor
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, IObserver<ModelUpdate>
    {
        /// <summary>
        /// Routed commands owned by this window; DoHelpAboutCommand and DoViewLayoutWindowCommand
        /// carry out their work.
        /// </summary>
        public static readonly RoutedCommand HelpAboutCommand = new RoutedCommand("HelpAbout", typeof(MainWindow));
        public static readonly RoutedCommand ViewLayoutWindowCommand = new RoutedCommand("ViewLayoutWindow", typeof(MainWindow));

        /// <summary>
        /// Created in OnLoaded and shown modelessly; attach and the selection handler assume it
        /// already exists.
        /// </summary>
        KeyPropDialog key_prop_dialog;

        App _app;
        KmfDocument _document;

        /// <summary>
        /// One display line per key location, bound as the list's DataContext in OnLoaded; lines
        /// are found by comparing Location.
        /// </summary>
        ObservableCollection<KeyDisplay> m_dispdata;

        /// <summary>
        /// Sort state: a click on the same header flips _last_direction, and a click on a new
        /// header restarts at ascending.
        /// </summary>
        GridViewColumnHeader _last_header_clicked;
        ListSortDirection _last_direction;

        public MainWindow(App app)
        {
            this._app = app;

            m_dispdata = new ObservableCollection<KeyDisplay>();

            InitializeComponent();
        }

        void update_window_title() {
            if (_document != null) {
                Title = _document.DisplayName + " - " + Properties.Resources.ApplicationTitle;
            } else {
                Title = Properties.Resources.ApplicationTitle;
            }
        }

        public void attach(KmfDocument value)
        {
            // The old document's lines are cleared before the new KeyMap is loaded, so the list
            // never mixes keys from two documents.
            value.Subscribe(this);

            if (_document != null) {
                m_dispdata.Clear();
                key_prop_dialog.onApply -= _document.on_update_key;
            }

            _document = value;
            // The previous document's handler was removed above, so apply reaches only this one.
            key_prop_dialog.onApply += _document.on_update_key;
            foreach (var kv in _document.KeyMap) {
                update_key_line(_document.Layout, kv.Value);
            }

            update_window_title();
        }

        public virtual void OnCompleted()
        {
        }

        public virtual void OnError(System.Exception e)
        {
        }

        /// <summary>
        /// Linear search by Location: an existing line is updated in place and the method returns
        /// early, so a location already shown is never appended twice. Only an unmatched key falls
        /// through to the Add below.
        /// </summary>
        void update_key_line(CLayout layout, KeyDefinition key) {

            foreach (var line in m_dispdata)
            {
                if (line.Location == key.Location)
                {
                    line.KeyType = (int)key.Type;
                    switch (key.Type) {
                    case EKeyType.UNCHANGED:
                        line.UnshiftedChar = "";
                        line.LeftChar = "";
                        line.RightChar = "";
                        break;
                    // Chars holds the unshifted, left and right characters at indexes 0, 1 and 2.
                    case EKeyType.GRAPH_KEY:
                        line.UnshiftedChar = key.Chars[0];
                        line.LeftChar = key.Chars[1];
                        line.RightChar = key.Chars[2];
                        break;
                    case EKeyType.CONTROL_KEY:
                        line.Control = key.Control;
                        // Shows the control code as lowercase hex, e.g. Control 13 gives "<0xd>".
                        line.UnshiftedChar = "<0x" + key.Control.ToString("x") + ">";
                        line.LeftChar = "";
                        line.RightChar = "";
                        break;
                    }

                    return;
                }
            }

            m_dispdata.Add(new KeyDisplay(layout, key));
        }

        public virtual void OnNext(ModelUpdate value)
        {
            // The title is refreshed on every message, including UPDATE_FILE_PROP, which needs
            // nothing else.
            update_window_title();

            switch (value.Msg) {
            case EModelUpdateMessage.UPDATE_KEY: {
                    update_key_line(_document.Layout, value.Key);
                }
                break;
            case EModelUpdateMessage.REMOVE_KEY: {
                    foreach (var line in m_dispdata) {
                        if (line.Location == value.Location) {
                            m_dispdata.Remove(line);
                            // Stopping right after Remove is required, because continuing a
                            // foreach over an ObservableCollection after changing it throws
                            // InvalidOperationException.
                            break;
                        }
                    }
                }
                break;
            case EModelUpdateMessage.LOAD_FILE: {
                    // A load or a layout change invalidates every line, so the list is rebuilt
                    // from the whole KeyMap instead of patched.
                    m_dispdata.Clear();
                    foreach (var kv in _document.KeyMap) {
                        update_key_line(_document.Layout, kv.Value);
                    }
                }
                break;
            case EModelUpdateMessage.CHANGE_LAYOUT: {
                    m_dispdata.Clear();
                    foreach (var kv in _document.KeyMap) {
                        update_key_line(_document.Layout, kv.Value);
                    }
                }
                break;
            case EModelUpdateMessage.UPDATE_FILE_PROP:
                break;
            }
        }

        /// <summary>
        /// Selects the line for loc. If none is shown, it appends a line built from
        /// _document.get_key(loc), and the outer loop then scans again so that selection goes
        /// through the same match.
        /// </summary>
        public void select_by_loc(string loc)
        {
            while (true) {
                for (int i = 0; i < m_dispdata.Count; i++) {
                    if (m_dispdata[i].Location == loc) {
                        listview.SelectedItem = m_dispdata[i];
                        return; // found
                    }
                }

                // try add
                KeyDefinition key = _document.get_key(loc);
                m_dispdata.Add(new KeyDisplay(_document.Layout, key));
            }
        }

        public void select_by_scancode(uint scancode) {
            // A null location means the current layout has no key for this scancode; the user sees
            // a message and nothing is selected.
            string loc = _document.Layout.lookup_loc_by_scancode(scancode);
            if (loc == null) {
                MessageBox.Show("internal error: unknown scancode " + scancode);
                return;
            };

            select_by_loc(loc);
        }

        private void DoHelpAboutCommand(object sender, ExecutedRoutedEventArgs e)
        {
            AboutDialog aboutDialog = new AboutDialog(this);
            aboutDialog.ShowDialog();
        }

        private void DoViewLayoutWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes the menu item itself so the app can toggle the layout window based on that
            // item.
            _app.toggle_layout_window(view_layoutWindow);
        }

        private void DoFileNewCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // When the user cancels the save prompt, the current document stays open and no new
            // one is created.
            if (!TryDocClose()) return;
            _app.new_document();
        }

        private void DoFileOpenCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (!TryDocClose()) return;

            var ofd = new System.Windows.Forms.OpenFileDialog();
            // The first filter entry is *.kmd2 key layout files, the second is all files.
            ofd.Filter = "キー配列ファイル(*.kmd2)|*.kmd2|すべてのファイル(*.*)|*.*";
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                _app.load_document(ofd.FileName);
            }
        }
        private void DoFileSaveCommand(object sender, ExecutedRoutedEventArgs e)
        {
            _document.Save();
            // The display name can change on saving, so the title is rebuilt from it afterwards.
            update_window_title();
        }

        private void DoFileSaveAsCommand(object sender, ExecutedRoutedEventArgs e)
        {
            _document.SaveAs();
            update_window_title();
        }

        private void DoFilePropertiesCommand(object sender, ExecutedRoutedEventArgs e)
        {
            FilePropertyDialog dialog = new FilePropertyDialog(this, _document.get_file_property());
            var result = dialog.ShowDialog();
            // ShowDialog returns bool?, so only an explicit true applies the edits; false or null
            // leaves the properties unchanged.
            if (result == true)
            {
                _document.update_property((FilePropertyDialogViewModel)dialog.DataContext);
            }
        }

        private void DoFileCloseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (!TryDocClose()) return;

            Application.Current.Shutdown();
        }

        private void DoEditDeleteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Delete is bound both here and on the grid; only the grid as sender removes a line,
            // and only when one is selected.
            if (sender is DataGrid) {
                var line = (sender as DataGrid).SelectedItem as KeyDisplay;
                if (line != null)
                    _document.RemoveKey(line);
            }
        }
        private void listview_ColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (headerClicked == null) return; // not clicked header
            // The Padding header is the filler to the right of the last column and has no column
            // to sort by.
            if (headerClicked.Role == GridViewColumnHeaderRole.Padding) return; // not clicked header

            ListSortDirection direction;
            if (headerClicked != _last_header_clicked)
            {
                direction = ListSortDirection.Ascending;
            }
            else
            {
                direction = _last_direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }

            // The sort property is the column's DisplayMemberBinding path, so every sortable
            // column needs a Binding there.
            string sortBy = (headerClicked.Column.DisplayMemberBinding as Binding).Path.Path;

            // Sort
            listview_Sort(sortBy, direction);

            if (direction == ListSortDirection.Ascending)
            {
                headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
            }
            else
            {
                headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
            }

            // Remove arrow from previously sorted header
            if (_last_header_clicked != null && _last_header_clicked != headerClicked)
            {
                // Only one header at a time shows an arrow, matching the single sort description
                // set by listview_Sort.
                _last_header_clicked.Column.HeaderTemplate = null;
            }

            _last_header_clicked = headerClicked;
            _last_direction = direction;
        }

        private void listview_Sort(string sort_by, ListSortDirection direction)
        {
            // The default view is the one the list displays. Clearing it first means the newest
            // header click replaces the earlier sort instead of adding a secondary key.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(listview.ItemsSource);

            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sort_by, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }

        bool TryDocClose() {
            // Returns true when it is fine to go on, and false when the user backed out of the
            // save prompt.
            return _document.ConfirmAndSave();
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Show rather than ShowDialog keeps the dialog open beside the main window while the
            // user works in the list.
            key_prop_dialog = new KeyPropDialog(this);
            key_prop_dialog.Show();

            listview.DataContext = m_dispdata;
            // The layout-window menu item starts checked.
            view_layoutWindow.IsChecked = true;
        }

        private void listview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The dialog gets line.CopyKey() rather than the line itself. With no selection it
            // gets null.
            var line = (sender as DataGrid).SelectedItem as KeyDisplay;

            if (line != null)
            {
                key_prop_dialog.Select(_document.Layout, line.CopyKey());
            }
            else
            {
                key_prop_dialog.Select(_document.Layout, null);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!TryDocClose()) {
                // Cancelling here keeps the window open when the user backs out of the save
                // prompt.
                e.Cancel = true;
            }
        }
    }
}
