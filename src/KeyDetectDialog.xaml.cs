/*
 * Modal window that records the first key pressed and closes with DialogResult true; the owner
 * reads key_vk, key_scan and key_name after ShowDialog returns true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace zalrerix
{
    public partial class KeyDetectDialog : Window
    {
        public string key_name { get; protected set; }
        public int key_vk { get; protected set; }
        public ushort key_scan { get; protected set; }

        public KeyDetectDialog(Window owner)
        {
            Owner = owner;
            InitializeComponent();
        }

        /// <summary>
        /// The preview handler takes every key, Esc included, so only the cancel button ends the
        /// dialog with false.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            var msg = System.Windows.Interop.ComponentDispatcher.CurrentKeyboardMessage;
            key_vk = (int)msg.wParam;
            // The scan code sits in bits 16 to 23 of lParam, so it is masked with 0xff0000 and
            // shifted down 16; the higher flag bits are dropped.
            key_scan = (ushort)(((int)msg.lParam & 0xff0000) >> 16);
            key_name = e.Key.ToString();

            e.Handled = true;
            DialogResult = true;
            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
