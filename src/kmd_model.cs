/*
 * Message kinds the main window handles from the model, plus the key property dialog's apply
 * handler type.
 */
using zalrerix.editor;

namespace zalrerix.editor
{
    public enum EModelUpdateMessage
    {
        UPDATE_KEY,
        REMOVE_KEY,
        LOAD_FILE,
        CHANGE_LAYOUT,
        UPDATE_FILE_PROP,
    };

    public delegate void KeyPropApplyHandler(KeyPropDialog sender, System.Windows.RoutedEventArgs e);
}
