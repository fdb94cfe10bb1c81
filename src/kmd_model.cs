using zalrerix.editor;

namespace zalrerix
{
    /// <summary>
    /// The order fixes each value's int, which update_key_line stores in KeyDisplay.KeyType.
    /// </summary>
    public enum EKeyType
    {
        UNCHANGED,    // 変更無し
        GRAPH_KEY,    // 通常キー
        CONTROL_KEY,  // コントロールキー
    };
}

namespace zalrerix.editor
{
    /// <summary>
    /// Messages the document sends to observers such as MainWindow.
    /// </summary>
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
