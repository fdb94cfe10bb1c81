/*
 * Wraps a KeyMapFileModel as an editable document, tracking the file path and a dirty flag and
 * keeping a CLayout that matches the model's layout name. It notifies observers with a ModelUpdate
 * after each change. Edits come in through on_update_key, RemoveKey and update_property, which set
 * IsDirty, while Open, Save and SaveAs clear it. ConfirmAndSave is the gate before the document is
 * discarded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml;
using System.Windows.Input;

namespace zalrerix.editor
{
    //モデルアップデート時に送る情報
    public class ModelUpdate
    {
        /// <summary>
        /// Kind of change; Key is filled only for UPDATE_KEY and Location only for REMOVE_KEY.
        /// </summary>
        public EModelUpdateMessage Msg { get; set; }
        public KeyDefinition Key { get; set; }
        public string Location { get; set; }
    }

    ///KeyMapFileModelドキュメントを扱うクラス
    public class KmfDocument : DocumentObservable<ModelUpdate>
    {
        /// <summary>
        /// Created once in the constructor; Open reloads data into this same object through its
        /// Load.
        /// </summary>
        private KeyMapFileModel doc_model;
        //キーレイアウト情報
        private CLayout m_layout;

        /// <summary>
        /// File name without the path, or the untitled resource text, with "*" added while dirty,
        /// e.g. "a.kmd2*".
        /// </summary>
        public string DisplayName
        {
            get
            {
                //未設定なら未設定と表示する
                string file_name = fileName();
                //変更フラグが立っているときは*をつける
                if (IsDirty)
                {
                    file_name += "*";
                }
                return file_name;
            }
        }
        public string PhysicalLocation { get; protected set; }

        public bool IsDirty { get; protected set; }

        /// <summary>
        /// Null whenever LayoutName is not "JP106", so callers have to check it before use.
        /// </summary>
        public CLayout Layout { get { return m_layout; } }
        public Dictionary<string, KeyDefinition> KeyMap { get { return doc_model.KeyMap; } }

        /// <summary>
        /// A new model starts with LayoutName "JP106", so a new document gets a JP106Keyboard
        /// layout.
        /// </summary>
        public KmfDocument()
        {
            doc_model = new KeyMapFileModel();
            if (doc_model.LayoutName == "JP106")
            {
                m_layout = new JP106Keyboard();
            }
            else
            {
                //ほかのレイアウトには対応していないのでnullに
                m_layout = null;
            }
        }

        /// <summary>
        /// Returns true after a successful load. A missing file, a missing folder and malformed XML
        /// are reported in a message box and give false; any other exception from Load reaches the
        /// caller.
        /// </summary>
        public bool Open(string filename)
        {
            if (filename == null) throw new ArgumentNullException();
            try
            {
                if (doc_model.Load(filename))
                {
                    // The path, layout and dirty flag change only after Load succeeded, and
                    // observers are told last so they see the new state.
                    this.PhysicalLocation = filename;
                    if (doc_model.LayoutName == "JP106")
                    {
                        m_layout = new JP106Keyboard();
                    }
                    else
                    {
                        m_layout = null;
                    }
                    this.IsDirty = false;
                    this.notifyObservers(new ModelUpdate { Msg = EModelUpdateMessage.LOAD_FILE });

                    return true;
                }
            }
            catch (System.IO.FileNotFoundException e)
            {
                System.Windows.MessageBox.Show("ファイルが見つからない: " + e.Message);
            }
            catch (System.IO.DirectoryNotFoundException e)
            {
                System.Windows.MessageBox.Show("フォルダが見つからない: " + e.Message);
            }
            catch (XmlException e)
            {
                System.Windows.MessageBox.Show("ファイルが不正: " + e.Message);
            }
            
            return false;
        }

        private string fileName()
        {
            string name;
            // Empty and null paths both count as untitled.
            if (string.IsNullOrEmpty(PhysicalLocation))
            {
                //未設定なら未設定と表示する
                name = Properties.Resources.untitled;
            }
            else
            {
                //パスは不要なのでパスを除く
                name = System.IO.Path.GetFileName(PhysicalLocation);
            }

            return name;
        }


        /// <summary>
        /// Returns true when the caller may go on (nothing to save, a successful save, or the user
        /// chose not to save). Returns false when the user cancels or saving fails, which includes
        /// a cancelled SaveAs dialog.
        /// </summary>
        public bool ConfirmAndSave()
        {
            //変更されていなければ実行しない=>
            if (!this.IsDirty)
            {
                return true;
            }
            bool res = true;

            //遷移先で保存してください、って言ってるので、
            //遷移先に行けない場合は(OK:名前ダイアログor保存ダイアログ、NO:保存しない同意;終了)、(NG:遷移もしない)
            MessageBoxResult r = MessageBox.Show(fileName() + "は変更されています。保存しますか?", "保存", System.Windows.MessageBoxButton.YesNoCancel);
            switch (r)
            {
                case MessageBoxResult.Yes:
                    res = this.Save();
                    if(res)
                    {
                        this.IsDirty = false;
                    }
                    break;
                case MessageBoxResult.No:
                    // Discards nothing and leaves IsDirty set; the caller decides what happens to
                    // the document.
                    return true;
                case MessageBoxResult.Cancel:
                    res = false;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Returns true without writing when clean, even for an untitled document; exceptions from
        /// the model's Save are not caught here.
        /// </summary>
        public bool Save()
        {
            //変更されていなければ実行しない=>
            if (!this.IsDirty)
            {
                return true;
            }

            if (string.IsNullOrEmpty(this.PhysicalLocation))
            {
                //名前がない場合は名前ダイアログを開く
                return this.SaveAs();
            }
            else
            {
                if (doc_model.Save(this.PhysicalLocation))
                {
                    this.IsDirty = false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Always asks for a path, even when the document is clean. A cancelled dialog or a
        /// declined overwrite returns false and leaves the old path and dirty flag as they were.
        /// </summary>
        public bool SaveAs()
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "キー配列ファイル(*.kmd2)|*.kmd2|すべてのファイル(*.*)|*.*";
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            //保存するファイルが存在したら警告
            if (System.IO.File.Exists(dlg.FileName))
            {
                // Only Yes continues; No and Cancel both abort.
                MessageBoxResult r = MessageBox.Show(dlg.FileName + "を上書きしますか?", "保存", System.Windows.MessageBoxButton.YesNoCancel);
                if (r != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            if (doc_model.Save(dlg.FileName))
            {
                this.PhysicalLocation = dlg.FileName;
                this.IsDirty = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// For an existing entry the stored object itself is returned, so changing it alters the
        /// model without setting IsDirty. For a missing location a fresh UNCHANGED definition is
        /// returned and is not added to the map.
        /// </summary>
        public KeyDefinition get_key(string loc)
        {
            KeyDefinition k = doc_model.FindKey(loc);
            if (k == null)
            {
                k = new KeyDefinition();
                k.Location = loc;
                k.Type = EKeyType.UNCHANGED;
            }
            return k;
        }

        /// <summary>
        /// Expects the sender's DataContext to be a KeyDisplay; its CopyKey result replaces or adds
        /// the entry under that key's Location.
        /// </summary>
        public void on_update_key(KeyPropDialog sender, RoutedEventArgs e)
        {
            KeyDisplay disp = sender.DataContext as KeyDisplay;
            KeyDefinition new_key = disp.CopyKey();
            doc_model.Replace(new_key);

            this.IsDirty = true;
            this.notifyObservers(new ModelUpdate { Msg = EModelUpdateMessage.UPDATE_KEY, Key = new_key });
        }

        public FilePropertyDialogViewModel get_file_property()
        {
            return new FilePropertyDialogViewModel
            {
                Description = doc_model.FileDescription,
                Layout = doc_model.LayoutName == "JP106" ? 0 : (doc_model.LayoutName == "US101" ? 1 : -1),
                UseSeparateShift = doc_model.UseSeparateShift ? 1 : 0
            };
        }

        public void RemoveKey(KeyDisplay k)
        {
            // The bool from Remove is ignored, so the document is marked dirty and observers are
            // notified even when no entry existed.
            doc_model.Remove(k.Location);
            this.IsDirty = true;
            this.notifyObservers(new ModelUpdate { Msg = EModelUpdateMessage.REMOVE_KEY, Location = k.Location });
        }

        /// <summary>
        /// Marks the document dirty and notifies only when something differs. Any Layout index
        /// other than 0, including -1, becomes "US101", and every layout other than JP106 leaves
        /// Layout null.
        /// </summary>
        public void update_property(FilePropertyDialogViewModel dialog)
        {
            bool use_separate = dialog.UseSeparateShift != 0;
            string layout_name = (dialog.Layout == 0) ? "JP106" : "US101";

            if (use_separate != doc_model.UseSeparateShift || dialog.Description != doc_model.FileDescription || layout_name != doc_model.LayoutName)
            {
                this.IsDirty = true;
                doc_model.UseSeparateShift = use_separate;
                doc_model.FileDescription = dialog.Description;
                //レイアウトが変更されている⇒初期化やり直し
                //変更されていない⇒やりなおし不要
                if (layout_name != doc_model.LayoutName)
                {
                    doc_model.LayoutName = layout_name;
                    m_layout = (layout_name == "JP106") ? new JP106Keyboard() : null;
                    // A layout switch sends CHANGE_LAYOUT instead of UPDATE_FILE_PROP, even when
                    // other properties changed as well.
                    notifyObservers(new ModelUpdate { Msg = EModelUpdateMessage.CHANGE_LAYOUT });
                }
                else
                {
                    notifyObservers(new ModelUpdate { Msg = EModelUpdateMessage.UPDATE_FILE_PROP });
                }
            }
        }
    }
}
