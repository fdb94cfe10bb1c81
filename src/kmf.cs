/*
 * Holds a key map in memory and reads and writes it as XML. KeyDefinition describes one remapped
 * key, either as up to three output strings (plain, shift or left shift, right shift) or as a
 * single control key code. KeyMapFileModel keeps the definitions keyed by location, together with
 * the description, layout name and separate-shift flag. Save writes one keyMap section per shift
 * state, and Load merges the sections back into one definition per location.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace zalrerix
{
    public enum EKeyType
    {
        /// <summary>
        /// UNCHANGED entries are skipped when saving, so they never reach the file.
        /// </summary>
        UNCHANGED,
        GRAPH_KEY,
        CONTROL_KEY
    }

    public class KeyDefinition
    {
        private EKeyType _keytype;

        public string Location { get; set; }
        public EKeyType Type
        {
            get { return _keytype; }
            set
            {
                // An enum field can hold any int through a cast, so values outside 0 to 2 are
                // rejected here.
                if (value < 0 || value > EKeyType.CONTROL_KEY)
                {
                    throw new System.ArgumentOutOfRangeException("value = " + value.ToString());
                }
                _keytype = value;
            }
        }
        /// <summary>
        /// Three slots indexed by the modifier number: 0 no shift, 1 shift or left shift, 2 right
        /// shift; the array stays null until a "to" attribute is read.
        /// </summary>
        public string[] Chars { get; set; }
        /// <summary>
        /// VK code for CONTROL_KEY entries; it has to be a key of CLayout's control names, or
        /// saving throws KeyNotFoundException.
        /// </summary>
        public ushort Control { get; set; }

        /// <summary>
        /// The Chars array is copied too, so changing an element through the clone leaves the
        /// original as it was.
        /// </summary>
        public KeyDefinition Clone()
        {
            KeyDefinition k = (KeyDefinition)MemberwiseClone();
            k.Chars = (string[])Chars?.Clone();
            return k;
        }
    }

    public class KeyMapFileModel
    {
        /// <summary>
        /// Keys are locations; Load upper-cases them, while Replace uses key.Location exactly as
        /// given.
        /// </summary>
        private Dictionary<string, KeyDefinition> key_map;
        public string FileDescription { get; set; }
        public bool UseSeparateShift { get; set; }
        public string LayoutName { get; set; }
        public Dictionary<string, KeyDefinition> KeyMap { get { return key_map; } }

        /// <summary>
        /// Defaults for a new, unsaved map: separate shifts turned on and the JP106 layout.
        /// </summary>
        public KeyMapFileModel()
        {
            key_map = new Dictionary<string, KeyDefinition>();
            UseSeparateShift = true;
            LayoutName = "JP106";
        }
        
        public void Replace(KeyDefinition key)
        {
            key_map[key.Location] = key;
        }

        /// <summary>
        /// Returns false when nothing was stored under loc; a null loc throws.
        /// </summary>
        public bool Remove(string loc)
        {
            if (loc == null) throw new System.ArgumentNullException();
            return key_map.Remove(loc);
        }

        /// <summary>
        /// Returns null for a missing location and the stored object itself otherwise.
        /// </summary>
        public KeyDefinition FindKey(string loc)
        {
            if (loc == null) throw new System.ArgumentNullException();
            if (!key_map.ContainsKey(loc))
            {
                return null;
            }

            return key_map[loc];
        }

        static private string str_from_control(ushort vk_code)
        {
            return CLayout.get_control_names()[vk_code];
        }

        /// <summary>
        /// Reverse lookup by linear scan; an unknown name throws KeyNotFoundException, which
        /// KmfDocument.Open does not catch.
        /// </summary>
        static private ushort control_from_str(string str)
        {
            foreach (KeyValuePair<ushort, string> kv in CLayout.get_control_names())
            {
                if (kv.Value == str)
                {
                    return kv.Key;
                }
            }

            throw new KeyNotFoundException("str missing: " + str);
        }

        /// <summary>
        /// Merges one map element into dict. A location seen in several sections fills one slot per
        /// section: E01 with to="1" in the plain section and to="!" in the shift section ends with
        /// Chars {"1", "!", null}. The last element read sets Type, so a control in a later section
        /// turns an earlier character key into a control key.
        /// </summary>
        static private void update_key_from_element(Dictionary<string, KeyDefinition> dict, XmlElement elem, int mod)
        {
            if (!elem.HasAttribute("iso"))
            {
                throw new XmlException("attribute 'iso' missing");
            }
            // Upper-casing makes "e01" and "E01" the same entry.
            string loc = elem.GetAttribute("iso").ToUpper();
            KeyDefinition k;
            if (dict.ContainsKey(loc))
            {
                k = dict[loc];
            }
            else
            {
                k = new KeyDefinition();
                k.Location = loc;
            }

            if (elem.HasAttribute("to"))
            {
                k.Type = EKeyType.GRAPH_KEY;
                if (k.Chars == null)
                {
                    k.Chars = new string[3];
                }
                k.Chars[mod] = elem.GetAttribute("to");
            }
            else if (elem.HasAttribute("control"))
            {
                k.Type = EKeyType.CONTROL_KEY;
                k.Control = control_from_str(elem.GetAttribute("control"));
            }
            else
            {
                throw new XmlException("no attribute 'to' or 'control'");
            }

            dict[loc] = k;
        }

        private void write_keyMap_body(System.IO.TextWriter fs, int modifier)
        {
            foreach (KeyValuePair<string, KeyDefinition> kv in key_map)
            {
                switch (kv.Value.Type)
                {
                    case EKeyType.GRAPH_KEY:
                        // Chars[modifier] is escaped for XML, while the location is written as
                        // stored.
                        fs.WriteLine("    <map iso=\"" + kv.Key + "\" to=\"" + System.Security.SecurityElement.Escape(kv.Value.Chars[modifier]) + "\" />");
                        break;
                    case EKeyType.CONTROL_KEY:
                        // Control keys are written the same way in every section.
                        fs.WriteLine("    <map iso=\"" + kv.Key + "\" control=\"" + str_from_control(kv.Value.Control) + "\" />");
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true whenever it finishes; I/O errors and control codes missing from the names
        /// table are thrown instead. The shift section is named shiftL or shift depending on
        /// UseSeparateShift, and a shiftR section follows only when the flag is set, so with it off
        /// slot 2 of Chars is never written.
        /// </summary>
        public bool Save(string path_name)
        {
            using System.IO.StreamWriter writer = new System.IO.StreamWriter(path_name, false, Encoding.UTF8);
            // The embedded \n and WriteLine's own newline put the declaration and the root tag on
            // separate lines.
            writer.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<keyboard locale=\"ja\">");
            writer.WriteLine("  " + "<settings useSeparateShift=\"" + (UseSeparateShift? "true" : "false") + "\" />");
            writer.WriteLine("  " + "<settings layout=\"" + LayoutName + "\" />");
            writer.WriteLine("  " + "<description>" + System.Security.SecurityElement.Escape(FileDescription) + "</description>");

            writer.WriteLine("  " + "<keyMap>");
            write_keyMap_body(writer, 0);
            writer.WriteLine("  " + "</keyMap>");

            if (UseSeparateShift)
            {
                writer.WriteLine("  " + "<keyMap modifiers=\"shiftL\">");
            }
            else
            {
                writer.WriteLine("  " + "<keyMap modifiers=\"shift\">");
            }
            write_keyMap_body(writer, 1);
            writer.WriteLine("  " + "</keyMap>");
            //shift単独の場合は右シフトは使わない
            if (UseSeparateShift)
            {
                writer.WriteLine("  " + "<keyMap modifiers=\"shiftR\">");
                write_keyMap_body(writer, 2);
                writer.WriteLine("  " + "</keyMap>");
            }

            writer.WriteLine("</keyboard>");
            // The using declaration also closes the file when an exception stops the write.
            writer.Close();

            return true;
        }

        public bool Load(string path_name)
        {
            // An empty path also throws ArgumentNullException.
            if (path_name == null || path_name == "")
            {
                throw new System.ArgumentNullException();
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities that the file references are not
            // fetched.
            doc.XmlResolver = null;
            doc.Load(path_name);
            // The description element and both settings elements must exist; if one is missing,
            // SelectSingleNode returns null and the next member access throws
            // NullReferenceException.
            string desc = doc.SelectSingleNode("//description").InnerText;
            
            string layout = (doc.SelectSingleNode("//settings[@layout]") as XmlElement).GetAttribute("layout");
            string use_separateshift = (doc.SelectSingleNode("//settings[@useSeparateShift]") as XmlElement).GetAttribute("useSeparateShift");

            //モディファイアごとのキー情報を格納するリスト
            Dictionary<string, KeyDefinition> map_table = new Dictionary<string, KeyDefinition>();
            
            //modifiers属性のないもの=>shiftなしキーの読み込み
            foreach (XmlNode n in doc.SelectNodes("//keyMap[not (@modifiers)]/map"))
            {
                XmlElement m = (XmlElement)n;
                update_key_from_element(map_table, m, 0);
            }

            XmlNode mapping_shift;
            // Whether a shiftL section exists decides which shift section is read; if neither
            // shiftL nor shift is present, mapping_shift is null and the loop below throws.
            if (doc.SelectSingleNode("//keyMap[@modifiers='shiftL']") != null)
            {
                //右パラが使われている(どっちか片方=>UseSeparateShift=falseには右パラが記述されない)
                UseSeparateShift = true;
                mapping_shift = doc.SelectSingleNode("//keyMap[@modifiers='shiftL']");
            }
            else
            {
                //右パラが使われていない
                mapping_shift = doc.SelectSingleNode("//keyMap[@modifiers='shift']");
                UseSeparateShift = false;
            }
            
            foreach (XmlNode n in mapping_shift.SelectNodes("./map"))
            {
                XmlElement m = (XmlElement)n;
                update_key_from_element(map_table, m, 1);
            }

            //modifiers属性がshiftRのノード
            if (UseSeparateShift)
            {
                // Read only when a shiftL section was found above.
                foreach (XmlNode n in doc.SelectNodes("//keyMap[@modifiers='shiftR']/map"))
                {
                    XmlElement m = (XmlElement)n;
                    update_key_from_element(map_table, m, 2);
                }
            }

            this.FileDescription = desc;
            this.LayoutName = layout;
            // The final flag comes from the settings attribute, not from the sections: a file with
            // shiftL and shiftR sections but useSeparateShift="false" loads slot 2 and later saves
            // with a single shift section.
            this.UseSeparateShift = use_separateshift == "true";
            // The whole map is replaced, so locations absent from the file are dropped, and the
            // description, layout and map are set only after every section has been read.
            this.key_map = map_table;
            return true;
        }
    }
}
