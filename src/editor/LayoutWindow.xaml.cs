/*
 * LayoutWindow draws an on-screen keyboard with one button per hardware key position from
 * HwKeyPos.CreateHwKeyboard, keyed by position string in buttons. It observes the attached
 * document: updates repaint one button, removals restore the hardware label, and loads repaint
 * every button. Clicking a non-modifier button asks the main window to select that location.
 * Buttons exist only after Window_Loaded, so an attach made before then finds the dictionary empty
 * and touches no button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;



namespace zalrerix.editor {
    /*
     * LayoutWindow
     */
    public partial class LayoutWindow : Window, IObserver<ModelUpdate> {
        //
        // constructors
        //

        Dictionary<string, Button> buttons;
        App         _app;
        KmfDocument _document;
        MainWindow  main_window;

        /// <summary>
        /// buttons starts empty and is filled by layout_keys when the window loads.
        /// </summary>
        public
        LayoutWindow(App app, MainWindow owner) {
            this._app        = app;
            this.main_window = owner;
            this.buttons     = new Dictionary<string, Button>();
            this.Owner       = owner;
            this.InitializeComponent();
            return;
        }


        //
        // publich methods
        //

        public
        void attach(KmfDocument value) {
            value.Subscribe(this);
            this._document = value;

            // Every button is first set to a placeholder and then repainted from the document's
            // key at that position.
            foreach (var pair in this.buttons) {
                pair.Value.Content = "(_)";
            }
            foreach (var pair in this.buttons) {
                var key = this._document.get_key(pair.Key);
                this.set_button_content(key);
            }

            return;
        }


        //
        // Observer interface methods
        //

        public virtual
        void OnCompleted () { }

        public virtual
        void OnError (Exception e) { }


        //
        // privte methods
        //
        void reset_button_content(string loc) {
            // A location without a button is ignored.
            if (loc == null) throw new ArgumentNullException();

            Button b;
            try {
                b = this.buttons[loc];
            }
            catch (KeyNotFoundException) {
                return;
            }

            // The hardware key is looked up on the left half first and then on the right. An
            // unknown position gets a blank label and the default background.
            var k = this.left_hw_keys.Find(x=>x.Pos==loc);
            if (k==null) 
                k = this.right_hw_keys.Find(x=>x.Pos==loc);
                
            // Modifier keys get their grey back, as layout_keys drew them.
            b.Background = (k!=null && k.Mod)? Brushes.Gray: this._default_background;
            b.Content    = (k==null)? "": k.Code;
            return;
        }

        /// <summary>
        /// A key whose location has no button is ignored.
        /// </summary>
        void set_button_content(KeyDefinition key) {
            if (key == null) throw new ArgumentNullException();

            Button b;
            try {
                b = this.buttons[key.Location];
            }
            catch(KeyNotFoundException) {
                return;
            }

            switch (key.Type) {
            case EKeyType.UNCHANGED:
                this.reset_button_content(key.Location);
                break;
            case EKeyType.GRAPH_KEY:
                b.Background = Brushes.LightBlue;
                // Left and right characters share the top line and the unshifted one goes below;
                // for example, chars {"a","b","c"} give "b  c" over "a".
                b.Content    = key.Chars[1] + "  " + key.Chars[2] + "\r\n" + key.Chars[0];
                break;
            case EKeyType.CONTROL_KEY:
                b.Background = Brushes.LightYellow;
                b.Content    = "{" + CLayout.get_vk_name(key.Control, 0) + "}";
                break;
            }
            return;
        }


        /*
         * IObserver
         */
        public virtual
        void OnNext (ModelUpdate value) {
            switch (value.Msg) {
            case EModelUpdateMessage.UPDATE_KEY:
                this.set_button_content(value.Key);
                break;
            case EModelUpdateMessage.REMOVE_KEY:
                this.reset_button_content(value.Location);
                break;
            // All buttons are reset before repainting, so keys that are missing from the loaded
            // file show their hardware labels.
            case EModelUpdateMessage.LOAD_FILE:
                foreach (var pair in this.buttons) {
                    this.reset_button_content(pair.Key);
                }
                foreach (var pair in this.buttons) {
                    var key = this._document.get_key(pair.Key);
                    this.set_button_content(key);
                }
                break;
            }
            return;
        }

        //
        // event handling methods
        //
        List<HwKeyPos> left_hw_keys;
        List<HwKeyPos> right_hw_keys;

        private Brush _default_background;

        /// <summary>
        /// Hardware units are scaled by 1.8 across and 3.2 down; for example, X 10 gives left 18,
        /// and width 10 gives 18 - 6 = 12 px. A zero width or height keeps the 46 by 42 default.
        /// </summary>
        void layout_keys(int side, List<HwKeyPos> blist) {
            foreach (var hwpos in blist) {
                var btn = new Button() {
                    Content = hwpos.Code,
                    Width = 46, Height=42
                };
                // Records a fresh button's background so that reset_button_content can restore it.
                this._default_background = btn.Background;
                // Modifier keys are grey and get no click handler, so they cannot be selected.
                if (hwpos.Mod)
                    btn.Background = Brushes.Gray;
                else
                    btn.Click += this.button_Click;
                if (hwpos.Width != 0)
                    btn.Width  = hwpos.Width * 1.8 - 6;
                if (hwpos.Height != 0)
                    btn.Height = hwpos.Height * 3.2 - 2;
                Canvas.SetLeft(btn, hwpos.X * 1.8);
                Canvas.SetTop(btn, hwpos.Y * 3.2);
                this.canvas1.Children.Add(btn);
                // Dictionary.Add throws if two hardware keys share a position.
                this.buttons.Add(hwpos.Pos, btn);
            }
            return;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e) {
            HwKeyPos.CreateHwKeyboard(out this.left_hw_keys, out  this.right_hw_keys);
            this.layout_keys(0, this.left_hw_keys);
            this.layout_keys(1, this.right_hw_keys);
            return;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // Hidden rather than closed, so the 表示 menu can show it again.
            e.Cancel = true;
            this.Hide();
            return;
        }

        /// <summary>
        /// The clicked button is found by a linear search of the dictionary. A sender that is not
        /// in the dictionary throws.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e) {
            foreach (var pair in this.buttons) {
                if (pair.Value == sender) {
                    this.main_window.select_by_loc(pair.Key);
                    return;
                }
            }
            throw new Exception("internal error: button??");
        }
    }
}
