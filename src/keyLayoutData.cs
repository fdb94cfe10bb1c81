/*
 * Maps between physical key locations, scancodes and display names. CLayout holds one shared table
 * of names for control keys and a static get_vk_name that uses it, and declares the two scancode
 * lookups a layout implements. JP106Keyboard is the one layout here, and its location strings
 * match the Pos values of HwKeyPos.
 */
using System.Collections.Generic;
using System.Windows.Interop;
using System.Text;

namespace zalrerix
{
    //キーボードのレイアウト情報を担当する抽象クラス
    //派生クラスではloc_to_scancodeを初期化し実装する
    public abstract class CLayout
    {
        private readonly string _name;

        /// <summary>
        /// Table from VK code to name, which KeyMapFileModel also uses to write and read the
        /// control attribute; renaming an entry makes files saved with the old name fail to load
        /// with KeyNotFoundException.
        /// </summary>
        static private readonly Dictionary<ushort, string> control_names = new Dictionary<ushort, string>
        {            
            { 0x08, "BACKSPACE" },
            { 0x09, "TAB" },
            { 0x0D, "ENTER" },
            { 0x19, "漢字" },
            { 0x1B, "ESC" },
            { 0x1C, "変換" },
            { 0x1D, "無変換" },
            { 0x20, "SPACE" },
            { 0x2E, "DELETE" },
            { 0x5D, "Apps" },
            { 0xF0, "英数" },
            { 0xF2, "ひらがな" },
            { 0xF3, "半角/全角" }
        };

        //文字列テーブル データだけを返すように改造
        public static Dictionary<ushort, string> get_control_names()
        {
            // Returns the table itself, not a copy, so a change made by one caller is seen by all
            // of them.
            return control_names;
        }

        public abstract uint get_scancode_by_loc(string loc);
        public abstract string lookup_loc_by_scancode(uint scancode);

        //文字列
        public string Name { get { return _name; } }

        protected CLayout(string name)
        {
            this._name = name;
        }

        //vkcodeからキーの名前を得る(英文字と数字はそのまま文字で?自体を返す)
        public static string get_vk_name(ushort vk_code, int shift = 0)
        {
            // Codes in the table get their fixed name; any other code is passed to
            // WinAPI.ToUnicode with an otherwise empty keyboard state.
            if (control_names.ContainsKey(vk_code))
            {
                return control_names[vk_code];
            }
            else
            {
                StringBuilder buffer = new StringBuilder(20);
                byte[] kbState = new byte[256];
                // Any positive shift marks Shift, left Shift and right Shift as down by setting
                // the high bit 0x80; zero and negative values leave every key up.
                if(shift > 0) {
                    kbState[(int)System.Windows.Forms.Keys.ShiftKey] = kbState[(int)System.Windows.Forms.Keys.LShiftKey] = kbState[(int)System.Windows.Forms.Keys.RShiftKey] = 0x80;
                }
                // The return value is ignored and whatever was written into the buffer is
                // returned, an empty string if nothing was.
                WinAPI.ToUnicode(vk_code, 0, kbState, buffer, buffer.Capacity, 0);
                return buffer.ToString();
            }
        }
    }

    internal class JP106Keyboard : CLayout
    {
        /// <summary>
        /// One scancode per location; F01 to F12 have no entry.
        /// </summary>
        private static readonly Dictionary<string, uint> loc_to_scancode = new Dictionary<string, uint>
        {
            //F
            {"F00", 0x01 },

            //E
            {"E00", 0x29 },
            {"E01", 0x02 },
            {"E02", 0x03 },
            {"E03", 0x04 },
            {"E04", 0x05 },
            {"E05", 0x06 },
            {"E06", 0x07 },
            {"E07", 0x08 },
            {"E08", 0x09 },
            {"E09", 0x0a },
            {"E10", 0x0b },
            {"E11", 0x0c },
            {"E12", 0x0d },
            {"E13", 0x7d },
            {"E14", 0x0e },

            //D
            {"D00", 0x0f },
            {"D01", 0x10 },
            {"D02", 0x11 },
            {"D03", 0x12 },
            {"D04", 0x13 },
            {"D05", 0x14 },
            {"D06", 0x15 },
            {"D07", 0x16 },
            {"D08", 0x17 },
            {"D09", 0x18 },
            {"D10", 0x19 },
            {"D11", 0x1a },
            {"D12", 0x1b },
            {"D13", 0x1c },

            //C
            {"C00", 0x3a },
            {"C01", 0x1e },
            {"C02", 0x1f },
            {"C03", 0x20 },
            {"C04", 0x21 },
            {"C05", 0x22 },
            {"C06", 0x23 },
            {"C07", 0x24 },
            {"C08", 0x25 },
            {"C09", 0x26 },
            {"C10", 0x27 },
            {"C11", 0x28 },
            {"C12", 0x2b },

            //B
            {"B99", 0x2a},
            {"B01", 0x2c },
            {"B02", 0x2d },
            {"B03", 0x2e },
            {"B04", 0x2f },
            {"B05", 0x30 },
            {"B06", 0x31 },
            {"B07", 0x32 },
            {"B08", 0x33 },
            {"B09", 0x34 },
            {"B10", 0x35 },
            {"B11", 0x73 },
            {"B12", 0x36 },

            //A
            {"A99", 0x1d },
            {"A00", 0x5b },
            {"A01", 0x38 },
            {"A03", 0x7b },
            {"A04", 0x39 },
            {"A05", 0x00 },
            {"A06", 0x00 },
            {"A08", 0x79 },
            {"A09", 0x70 },
            {"A10", 0x38 },
            {"A11", 0x5d },
            {"A12", 0x1d }
        };

        public JP106Keyboard() : base("JP106")
        {
        }


        /// <summary>
        /// A linear scan returns the first location whose code matches, or null if none does. Some
        /// codes occur twice (A01 and A10, A99 and A12, A05 and A06), so only one location of each
        /// pair can be returned.
        /// </summary>
        public override string lookup_loc_by_scancode(uint scancode)
        {
            foreach (KeyValuePair<string, uint> kv in loc_to_scancode)
            {
                if (kv.Value == scancode)
                {
                    return kv.Key;
                }
            }
            return null;
        }

        public override uint get_scancode_by_loc(string loc)
        {
            // The dictionary indexer throws KeyNotFoundException for a location missing from the
            // table, such as "F01".
            return loc_to_scancode[loc];
        }
    }
}
