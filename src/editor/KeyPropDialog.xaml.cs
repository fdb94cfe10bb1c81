/*
 * KeyPropDialog edits the key that the main window selects. Select wraps the key's KeyDefinition
 * in a KeyDisplay, makes it the DataContext, ticks the radio for the key type, preselects the
 * control name and shows the dialog. The radio handlers write the chosen type through set_key_type
 * and enable only the inputs that type uses. Apply stores the chosen control virtual key and
 * raises onApply. KeyDisplay writes each edit straight into the wrapped KeyDefinition and raises
 * change notices so the bound fields refresh. It also derives a label and a display string for
 * each character slot from the key type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace zalrerix.editor {
    /// <summary>
    /// KeyPropDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class KeyPropDialog : Window {
        //
        // fields
        //
        MainWindow main_window;

        //
        // event
        //
        public event KeyPropApplyHandler onApply;

        /// <summary>
        /// The owner is kept so that the detect button can ask it to select a key by scancode.
        /// </summary>
        public
        KeyPropDialog(MainWindow owner) {
            this.main_window = owner;
            this.Owner = owner;
            this.InitializeComponent();
            return;
        }

        //
        // event handlers
        //
        private void detectButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new KeyDetectDialog(this);

            // ShowDialog blocks until the detect dialog closes, and only a true result moves the
            // selection.
            var result = dialog.ShowDialog();
            if (result == true)
                this.main_window.select_by_scancode(dialog.key_scan);
            return;
        }

        //
        // methods
        //

        private ushort get_control_vk() {
            // An empty selection gives 0, which Select treats as "no control key" because of its
            // Control != 0 check.
            if (this.control_combo.SelectedIndex == -1) return 0;

            string name = (string)this.control_combo.SelectedValue;

            // Reverse lookup from name to virtual key. The first pair whose name matches wins, and
            // an unknown name falls through to 0.
            foreach (var pair in CLayout.get_control_names()) {
                if (name == pair.Value)
                    return pair.Key;
            }

            return 0;
        }

        private void applyButton_Click(object sender, RoutedEventArgs e) {
            // applyButton is enabled only by Select after it has set a KeyDisplay, so a KeyDisplay
            // is expected here.
            var data = this.DataContext as KeyDisplay;
            data.Control = this.get_control_vk();
            // The handler list is read once into a local, so the null check and the call see the
            // same value.
            var p = this.onApply;
            if (p != null)
                p(this, e);
            return;
        }


        private void Window_Closing(object sender, CancelEventArgs e) {
            // Closing is always cancelled so the dialog instance and its onApply subscribers are
            // kept for reuse; it is hidden instead, and Select shows it again.
            e.Cancel = true;
            this.Hide();
            return;
        }

        /// <summary>
        /// The null check skips enabling or disabling while the input controls have not been
        /// created yet.
        /// </summary>
        private void none_Checked(object sender, RoutedEventArgs e) {
            this.set_key_type(EKeyType.UNCHANGED);
            if (this.single_char != null) {
                this.single_char.IsEnabled  = false;
                this.left_char.IsEnabled    = false;
                this.right_char.IsEnabled   = false;
                this.control_combo.IsEnabled = false;
            }
            return;
        }

        /// <summary>
        /// A graphic key takes three characters, so all three text boxes are enabled and the
        /// control list is disabled.
        /// </summary>
        private void graph_Checked(object sender, RoutedEventArgs e) {
            this.set_key_type(EKeyType.GRAPH_KEY);
            if (this.single_char != null) {
                this.single_char.IsEnabled   = true;
                this.left_char.IsEnabled     = true;
                this.right_char.IsEnabled    = true;
                this.control_combo.IsEnabled = false;
            }
            return;
        }

        /// <summary>
        /// A control key takes only a virtual key from the list, so the character boxes are
        /// disabled.
        /// </summary>
        private void ctrl_Checked(object sender, RoutedEventArgs e) {
            this.set_key_type(EKeyType.CONTROL_KEY);
            if (this.single_char != null) {
                this.single_char.IsEnabled  = false;
                this.left_char.IsEnabled    = false;
                this.right_char.IsEnabled   = false;
                this.control_combo.IsEnabled = true;
            }
            return;
        }


        private void set_key_type(EKeyType type) {
            // The checked radio is the key's type; with no key selected there is nothing to set.
            var data = this.DataContext as KeyDisplay;
            if (data != null)
                data.KeyType = (int)type;
            return;
        }


        /// <summary>
        /// A null key clears the DataContext and disables Apply, but it leaves the window's
        /// visibility as it is.
        /// </summary>
        public
        void Select(CLayout layout, KeyDefinition data) {
            if (data != null) {
                this.DataContext = new KeyDisplay(layout, data);
                // Checking the radio of the key's type also enables the fields that go with it.
                (new RadioButton[] { this.none, this.graph, this.ctrl })[(int)data.Type].IsChecked = true;
                // The combo item is matched by the name get_vk_name gives for the stored key. If
                // no item matches, the previous selection stays.
                if (data.Type == EKeyType.CONTROL_KEY
                    && data.Control != 0) {
                    string ctrl_name = CLayout.get_vk_name(data.Control, 0);

                    foreach (var n in this.control_combo.Items) {
                        if ((string)n == ctrl_name) {
                            this.control_combo.SelectedItem = n;
                            break;
                        }
                    }
                }
                this.applyButton.IsEnabled = true;
                this.Show();
            }
            else {
                this.DataContext            = null;
                this.applyButton.IsEnabled  = false;
            }
            return;
        }

        /// <summary>
        /// The combo list is filled from the names of get_control_names, the same table
        /// get_control_vk searches in reverse.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            foreach (var name in CLayout.get_control_names().Values) {
                this.control_combo.Items.Add(name);
            }
            return;
        }
    }


    /// <summary>
    /// KeyDisplay is a bindable wrapper around one KeyDefinition and the CLayout used to turn its
    /// location into a scancode.
    /// </summary>
    public class KeyDisplay : ViewModelBase {
        CLayout       m_layout;
        KeyDefinition m_key;

        public string KeyName {
            get {
                uint scan;
                try {
                    // The location maps to a scancode through the layout. A location the layout
                    // does not know gives a fallback text instead of an exception.
                    scan = this.m_layout.get_scancode_by_loc(this.Location);
                }
                catch (KeyNotFoundException) {
                    return "(scancode not found)";
                }
                ushort vk = (ushort) WinAPI.MapVirtualKey(scan, WinAPI.EMapType.MAPVK_VSC_TO_VK_EX);

                // The virtual key is shown as lowercase hex with at least two digits, followed by
                // its name; for example, vk 0x1a gives "<1a> " plus the name.
                return "<" + vk.ToString("x2") + "> "
                            + CLayout.get_vk_name(vk, 0);
            }
        }

        public string Location {
            get { return this.m_key.Location; }
        }

        public int KeyType {
            get { return (int)this.m_key.Type; }
            set {
                // Only 0, 1 and 2 are accepted, which are the three EKeyType values that the
                // switches below handle.
                if (value < 0 || value > 2)
                    throw new ArgumentOutOfRangeException("value = " + value);
                this.m_key.Type = (EKeyType)value;
                this.OnPropertyChanged("KeyType");
                // KeyTypeName and the characters derive from the type, so they are notified too.
                this.OnPropertyChanged("KeyTypeName");
                this.OnPropertyChanged("UnshiftedChar");
                this.OnPropertyChanged("LeftChar");
                this.OnPropertyChanged("RightChar");
            }
        }

        /// <summary>
        /// Returns a fixed label for each of the three types and throws for any other value.
        /// </summary>
        public string KeyTypeName {
            get {
                switch (this.m_key.Type) {
                    case EKeyType.UNCHANGED:
                        return "(変更しない)";
                    case EKeyType.GRAPH_KEY:
                        return "図形";
                    case EKeyType.CONTROL_KEY:
                        return "<制御>";
                    default:
                        throw new Exception("internal error.");
                }
            }
        }

        /// <summary>
        /// Character slot 0 is the unshifted character, 1 is the left character and 2 is the right
        /// character. LayoutWindow draws them in the same order.
        /// </summary>
        public string UnshiftedChar {
            get {
                return this.get_char(0);
            }
            set {
                this.set_char(0, value);
                this.OnPropertyChanged("UnshiftedChar");
            }
        }

        public string LeftChar {
            get {
                return this.get_char(1);
            }
            set {
                this.set_char(1, value);
                this.OnPropertyChanged("LeftChar");
            }
        }

        public string RightChar {
            get {
                return this.get_char(2);
            }
            set {
                this.set_char(2, value);
                this.OnPropertyChanged("RightChar");
            }
        }

        public ushort Control {
            get { return this.m_key.Control; }
            set {
                this.m_key.Control = value;
                this.OnPropertyChanged("Control");
            }
        }

        /// <summary>
        /// Both arguments are required, because every property reads from them.
        /// </summary>
        public KeyDisplay(CLayout layout, KeyDefinition key) {
            if (layout == null)
                throw new ArgumentNullException("internal error: layout is null");
            if (key == null)
                throw new ArgumentNullException("internal error: key is null");
            this.m_layout = layout;
            this.m_key = key;
            return;
        }

        public KeyDefinition CopyKey() {
            return this.m_key.Clone();
        }

        /// <summary>
        /// An unchanged key shows empty text in all three slots. A graphic key creates its
        /// three-slot array on first read, so an unset slot returns null. A control key shows the
        /// same "{name}" in every slot.
        /// </summary>
        private string get_char(int mod) {
            switch (this.m_key.Type) {
                case EKeyType.UNCHANGED:
                    return "";
                case EKeyType.GRAPH_KEY:
                    if (this.m_key.Chars == null)
                        this.m_key.Chars = new string[3];
                    return this.m_key.Chars[mod];
                case EKeyType.CONTROL_KEY:
                    return "{" + CLayout.get_vk_name(this.m_key.Control, 0) + "}";
                default:
                    throw new Exception("internal error.");
            }
        }

        /// <summary>
        /// The character is stored whatever the key type is, and the array is created on first
        /// write.
        /// </summary>
        private void set_char(int mod, string value) {
            if (this.m_key.Chars == null)
                this.m_key.Chars = new string[3];
            this.m_key.Chars[mod] = value;
            return;
        }

        /// <summary>
        /// Two KeyDisplay objects count as equal when they wrap the same location, whatever their
        /// contents.
        /// </summary>
        public bool Equals(KeyDisplay other)
        {
            return this.Location == other.Location;
        }

        /// <summary>
        /// UnsetValue and null fall back to reference equality, which is false for this object. Any
        /// other non-KeyDisplay value throws.
        /// </summary>
        public override bool Equals(object obj) 
        {
            if (obj == System.Windows.DependencyProperty.UnsetValue)
                return base.Equals(obj);
            if (obj == null)
                return base.Equals(obj);
            if (!(obj is KeyDisplay))
                throw new System.InvalidCastException("The 'obj' argument is not a KeyDisplay object.");
            else 
                return Equals (obj as KeyDisplay);
        }

        /// <summary>
        /// The hash comes from Location, so it agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Location.GetHashCode();
        }

    }
}
