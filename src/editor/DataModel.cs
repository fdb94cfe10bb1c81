namespace zalrerix.editor {
    public enum EModelUpdateMessage {
        REMOVE_KEY,
        UPDATE_KEY,
        LOAD_FILE
    }


    /// <summary>
    /// Change notice sent to observers; Location reads through Key, so Key must be set even for
    /// REMOVE_KEY.
    /// </summary>
    public class ModelUpdate {
        public EModelUpdateMessage Msg;
        public KeyDefinition Key;
        public string Location {
            get { return this.Key.Location; }
        }
    }
}
