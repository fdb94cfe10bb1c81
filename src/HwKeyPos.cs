/*
 * Builds a fixed table of key caps for an on-screen keyboard split into a left and a right half,
 * with one HwKeyPos per physical key. Each entry pairs a display label and a virtual-key code with
 * a Pos string of the row-letter-plus-column form that JP106Keyboard in keyLayoutData.cs uses as
 * the keys of its scancode table. Each entry also has coordinates, written either as literals or
 * as a per-row offset plus a 32-step column value. CreateHwKeyboard builds both lists fresh on
 * every call and fills them row by row from the F row down, so within each half the list order
 * follows the rows.
 */
using System.Collections.Generic;

namespace zalrerix
{
    /// <summary>
    /// Plain data record for one key cap; every property is settable and none is checked, so an
    /// entry keeps whatever its initializer gave it.
    /// </summary>
    public class HwKeyPos
    {
        /// <summary>
        /// Location id such as "D01" for Q: the letter is the row (F at the top down to A) and the
        /// digits are the column, while left Shift and left Ctrl use "B99" and "A99".
        /// JP106Keyboard's table has an entry for each of these ids except F01 to F12, and its
        /// get_scancode_by_loc throws KeyNotFoundException for an id it lacks.
        /// </summary>
        public string Pos { get; set; }
        /// <summary>
        /// Horizontal position in the same units as key_size; most rows step 32 per column, e.g.
        /// "1" at 32 and "2" at 64.
        /// </summary>
        public int X { get; set; }
        /// <summary>
        /// Row position: 0 for the F row, then 12, 28, 44, 60, 76 and 92 for the E, D, C, B, A and
        /// extra rows.
        /// </summary>
        public int Y { get; set; }
        /// <summary>
        /// Stays 0 unless the entry sets it; only the wider keys (Tab, Enter, 英数, both Shifts, both
        /// Ctrls, left Alt, the thumb keys, space, 無変換 and 変換) set a width.
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// Also 0 unless set: only the F-row keys (key_size) and Enter (key_size*2+10 = 30) set a
        /// height.
        /// </summary>
        public int Height { get; set; }
        //表示に使う文字列
        public string Code { get; set; }
        //VK
        public ushort Vk { get; set; }
        //修飾キー判定
        public bool Mod { get; set; }

        //左右に分けた鍵盤を生成する
        public static void CreateHwKeyboard(out List<HwKeyPos> left_blist, out List<HwKeyPos> right_blist)
        {
            //左右のキーボードを作る
            left_blist = new List<HwKeyPos>();
            // C# requires both out lists to be assigned before the method returns; each call hands
            // back new lists and new entries, so two callers never share an entry.
            right_blist = new List<HwKeyPos>();

            // Reassigned at the start of each row: adjust_y is the row's Y, and adjust_x is a
            // horizontal offset added to the column value to stagger the row against the one
            // above.
            int adjust_x, adjust_y;
            // Base unit for the F-row height, the E row's Y (key_size + 2 = 12) and most widths,
            // so changing it moves those values but not the literal positions.
            int key_size = 10;

            //Fキー
            left_blist.Add(new HwKeyPos { Code = "Esc", Vk = (ushort)System.Windows.Forms.Keys.Escape, Pos = "F00", X = 0, Y = 0, Height = key_size});
            
            // F1 to F4 step 32 from 32 to 128; F5 starts at 168, 40 past F4, so the 32 step does
            // not run on across the group.
            left_blist.Add(new HwKeyPos { Code = "F1", Vk = (ushort)System.Windows.Forms.Keys.F1, Pos = "F01", X = 32, Y = 0, Height = key_size});
            left_blist.Add(new HwKeyPos { Code = "F2", Vk = (ushort)System.Windows.Forms.Keys.F2, Pos = "F02", X = 64, Y = 0, Height = key_size});
            left_blist.Add(new HwKeyPos { Code = "F3", Vk = (ushort)System.Windows.Forms.Keys.F3, Pos = "F03", X = 96, Y = 0 ,Height = key_size});
            left_blist.Add(new HwKeyPos { Code = "F4", Vk = (ushort)System.Windows.Forms.Keys.F4, Pos = "F04", X = 128, Y = 0, Height = key_size});
            left_blist.Add(new HwKeyPos { Code = "F5", Vk = (ushort)System.Windows.Forms.Keys.F5, Pos = "F05", X = 168, Y = 0, Height = key_size});
            left_blist.Add(new HwKeyPos { Code = "F6", Vk = (ushort)System.Windows.Forms.Keys.F6, Pos = "F06", X = 200, Y = 0, Height = key_size});

            // F7 onward go to the right list; their X values are literals too, so moving one key
            // leaves the others where they are.
            right_blist.Add(new HwKeyPos { Code = "F7", Vk = (ushort)System.Windows.Forms.Keys.F7, Pos = "F07", X = 208, Y = 0, Height = key_size});
            right_blist.Add(new HwKeyPos { Code = "F8", Vk = (ushort)System.Windows.Forms.Keys.F8, Pos = "F08", X = 240, Y = 0, Height = key_size});
            right_blist.Add(new HwKeyPos { Code = "F9", Vk = (ushort)System.Windows.Forms.Keys.F9, Pos = "F09", X = 288, Y = 0, Height = key_size});
            right_blist.Add(new HwKeyPos { Code = "F10", Vk = (ushort)System.Windows.Forms.Keys.F10, Pos = "F10", X = 320, Y = 0, Height = key_size});
            right_blist.Add(new HwKeyPos { Code = "F11", Vk = (ushort)System.Windows.Forms.Keys.F11, Pos = "F11", X = 352, Y = 0, Height = key_size});
            right_blist.Add(new HwKeyPos { Code = "F12", Vk = (ushort)System.Windows.Forms.Keys.F12, Pos = "F12", X = 384, Y = 0, Height = key_size});

            //Eキー
            adjust_y = key_size + 2;

            // 0xF3 is the code that CLayout's control_names names "半角/全角", so get_vk_name returns
            // that text for this Vk.
            left_blist.Add(new HwKeyPos { Code = "半/全", Vk = 0xF3, Pos = "E00", X = 0,   Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "1", Vk = (ushort)System.Windows.Forms.Keys.D1, Pos = "E01", X = 32,  Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "2", Vk = (ushort)System.Windows.Forms.Keys.D2, Pos = "E02", X = 64,  Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "3", Vk = (ushort)System.Windows.Forms.Keys.D3, Pos = "E03", X = 96,  Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "4", Vk = (ushort)System.Windows.Forms.Keys.D4, Pos = "E04", X = 128, Y = adjust_y});
            // The left half of the E row ends at E05. In the E, D, C and B rows the split falls
            // between columns 05 and 06, with 06 starting the right list.
            left_blist.Add(new HwKeyPos { Code = "5", Vk = (ushort)System.Windows.Forms.Keys.D5, Pos = "E05", X = 160, Y = adjust_y});

            right_blist.Add(new HwKeyPos { Code = "6", Vk = (ushort)System.Windows.Forms.Keys.D6, Pos = "E06", X = 192, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "7", Vk = (ushort)System.Windows.Forms.Keys.D7, Pos = "E07", X = 224, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "8", Vk = (ushort)System.Windows.Forms.Keys.D8, Pos = "E08", X = 256, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "9", Vk = (ushort)System.Windows.Forms.Keys.D9, Pos = "E09", X = 288, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "0", Vk = (ushort)System.Windows.Forms.Keys.D0, Pos = "E10", X = 320, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "-", Vk = (ushort)System.Windows.Forms.Keys.OemMinus, Pos = "E11", X = 352, Y = adjust_y});
            // The label "^" is paired with OemQuotes, and "@" is paired with Oemtilde below; Code
            // is the text shown, and Vk is only the number that the Keys member stands for.
            right_blist.Add(new HwKeyPos { Code = "^", Vk = (ushort)System.Windows.Forms.Keys.OemQuotes, Pos = "E12", X = 384, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "\\", Vk = (ushort)System.Windows.Forms.Keys.OemPipe, Pos = "E13", X = 416, Y = adjust_y });
            // Last key of the widest row, at 448, with no width set.
            right_blist.Add(new HwKeyPos { Code = "BKSP", Vk = (ushort)System.Windows.Forms.Keys.Back, Pos = "E14", X = 448, Y = adjust_y});

            //Dキー
            adjust_x = key_size + 6;
            // The D row shifts right by 16: Q sits at 16 + 32 = 48, half a column right of "1" at
            // 32.
            adjust_y = 28;

            // Tab keeps X 0 and covers the offset with a width of 10*4+4 = 44, while the letter
            // keys add adjust_x instead.
            left_blist.Add(new HwKeyPos { Code = "Tab", Vk = (ushort)System.Windows.Forms.Keys.Tab, Pos = "D00", X = 0, Y = adjust_y, Width = key_size * 4 + 4 });

            left_blist.Add(new HwKeyPos { Code = "Q", Vk = (ushort)System.Windows.Forms.Keys.Q, Pos = "D01", X = adjust_x + 32, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "W", Vk = (ushort)System.Windows.Forms.Keys.W, Pos = "D02", X = adjust_x + 64, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "E", Vk = (ushort)System.Windows.Forms.Keys.E, Pos = "D03", X = adjust_x + 96, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "R", Vk = (ushort)System.Windows.Forms.Keys.R, Pos = "D04", X = adjust_x + 128, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "T", Vk = (ushort)System.Windows.Forms.Keys.T, Pos = "D05", X = adjust_x + 160, Y = adjust_y});

            right_blist.Add(new HwKeyPos { Code = "Y", Vk = (ushort)System.Windows.Forms.Keys.Y, Pos = "D06", X = adjust_x + 192, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "U", Vk = (ushort)System.Windows.Forms.Keys.U, Pos = "D07", X = adjust_x + 224, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "I", Vk = (ushort)System.Windows.Forms.Keys.I, Pos = "D08", X = adjust_x + 256, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "O", Vk = (ushort)System.Windows.Forms.Keys.O, Pos = "D09", X = adjust_x + 288, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "P", Vk = (ushort)System.Windows.Forms.Keys.P, Pos = "D10", X = adjust_x + 320, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "@", Vk = (ushort)System.Windows.Forms.Keys.Oemtilde, Pos = "D11", X = adjust_x + 352, Y=adjust_y });
            right_blist.Add(new HwKeyPos { Code = "[", Vk = (ushort)System.Windows.Forms.Keys.OemOpenBrackets, Pos = "D12", X = adjust_x + 384, Y = adjust_y});
            // Enter is at X = 16 + 416 + 8 = 440 with width 10*4-4 = 36 and height 10*2+10 = 30,
            // so it spans Y 28 to 58 and reaches into the C row at Y 44, whose keys stop at column
            // 12 (X 407).
            right_blist.Add(new HwKeyPos { Code = "Enter", Vk = (ushort)System.Windows.Forms.Keys.Return, Pos = "D13", X = adjust_x + 416 + 8, Y = adjust_y, Width = key_size * 4 - 4, Height = key_size*2 + 10});

            //Cキー
            adjust_x = key_size + 2 + 11;
            // The C row offset is 10 + 2 + 11 = 23, so A sits at 23 + 32 = 55.
            adjust_y = 44;

            // A width of 10*4-4+23-6 = 53 ends 英数 2 units short of A at 55; Vk 0xF0 is the code
            // that control_names names "英数".
            left_blist.Add(new HwKeyPos { Code = "英数", Vk = 0xF0, Pos = "C00", X = 0, Y = adjust_y, Width = key_size * 4 - 4 + adjust_x - 6});
            left_blist.Add(new HwKeyPos { Code = "A", Vk = (ushort)System.Windows.Forms.Keys.A, Pos = "C01", X = adjust_x + 32, Y = adjust_y });
            left_blist.Add(new HwKeyPos { Code = "S", Vk = (ushort)System.Windows.Forms.Keys.S, Pos = "C02", X = adjust_x + 64, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "D", Vk = (ushort)System.Windows.Forms.Keys.D, Pos = "C03", X = adjust_x + 96, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "F", Vk = (ushort)System.Windows.Forms.Keys.F, Pos = "C04", X = adjust_x + 128, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "G", Vk = (ushort)System.Windows.Forms.Keys.G, Pos = "C05", X = adjust_x + 160, Y = adjust_y});

            right_blist.Add(new HwKeyPos { Code = "H", Vk = (ushort)System.Windows.Forms.Keys.H, Pos = "C06", X = adjust_x + 192, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "J", Vk = (ushort)System.Windows.Forms.Keys.J, Pos = "C07", X = adjust_x + 224, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "K", Vk = (ushort)System.Windows.Forms.Keys.K, Pos = "C08", X = adjust_x + 256, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "L", Vk = (ushort)System.Windows.Forms.Keys.L, Pos = "C09", X = adjust_x + 288, Y = adjust_y});
            // ";" is paired with Oemplus and ":" with OemSemicolon; the label, not the member
            // name, is what the key shows.
            right_blist.Add(new HwKeyPos { Code = ";", Vk = (ushort)System.Windows.Forms.Keys.Oemplus, Pos = "C10", X = adjust_x + 320, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = ":", Vk = (ushort)System.Windows.Forms.Keys.OemSemicolon, Pos = "C11", X = adjust_x + 352, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "]", Vk = (ushort)System.Windows.Forms.Keys.OemCloseBrackets, Pos = "C12", X = adjust_x + 384, Y = adjust_y});

            //Bキー
            adjust_x = key_size - 3;
            // The B row offset is 7, and its first letter uses the column value 64 rather than 32,
            // so Z is at 7 + 64 = 71, past the wide left Shift.
            adjust_y = 60;

            // Left Shift uses Pos "B99" and a width of 10*5+12+7 = 69, ending at 69 just before Z
            // at 71; Mod flags it as a modifier for whatever reads the list.
            left_blist.Add(new HwKeyPos { Code = "Shift", Vk = (ushort)System.Windows.Forms.Keys.ShiftKey, Mod = true, Pos = "B99", X = 0, Y = adjust_y, Width = key_size * 5 + 12 + adjust_x});

            left_blist.Add(new HwKeyPos { Code = "Z", Vk = (ushort)System.Windows.Forms.Keys.Z, Pos = "B01", X = adjust_x + 64, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "X", Vk = (ushort)System.Windows.Forms.Keys.X, Pos = "B02", X = adjust_x + 96, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "C", Vk = (ushort)System.Windows.Forms.Keys.C, Pos = "B03", X = adjust_x + 128, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "V", Vk = (ushort)System.Windows.Forms.Keys.V, Pos = "B04", X = adjust_x + 160, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "B", Vk = (ushort)System.Windows.Forms.Keys.B, Pos = "B05", X = adjust_x + 192, Y = adjust_y});

            right_blist.Add(new HwKeyPos { Code = "N", Vk = (ushort)System.Windows.Forms.Keys.N, Pos = "B06", X = adjust_x + 224, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "M", Vk = (ushort)System.Windows.Forms.Keys.M, Pos = "B07", X = adjust_x + 256, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = ",", Vk = (ushort)System.Windows.Forms.Keys.Oemcomma, Pos = "B08", X = adjust_x + 288, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = ".", Vk = (ushort)System.Windows.Forms.Keys.OemPeriod, Pos = "B09", X = adjust_x + 320, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "/", Vk = (ushort)System.Windows.Forms.Keys.OemQuestion, Pos = "B10", X = adjust_x + 352, Y=adjust_y });
            // The full-width ＼ label keeps this key's text apart from the half-width \ of E13.
            right_blist.Add(new HwKeyPos { Code = "＼", Vk = (ushort)System.Windows.Forms.Keys.OemBackslash, Pos = "B11", X = adjust_x + 384, Y = adjust_y});
            // Right Shift is at 7 + 416 = 423 with width 10*5+3 = 53. It has the same Vk
            // (ShiftKey) as the left one, so only Pos (B12 against B99) tells the sides apart; the
            // same holds for Ctrl and Alt in the A row.
            right_blist.Add(new HwKeyPos { Code = "Shift", Vk = (ushort)System.Windows.Forms.Keys.ShiftKey, Mod = true, Pos = "B12", X = adjust_x + 416, Y = adjust_y, Width = key_size*5+3});

            //Aキー
            adjust_x = key_size - 10;
            // The offset is 0 here, so adjust_x + n reduces to n, and several entries in this row
            // use plain literals instead.
            adjust_y = 76;

            // Left Ctrl is at X 0 with width 40; Win follows at 40 + 2 = 42 without a width, and
            // Alt follows at 72.
            left_blist.Add(new HwKeyPos { Code = "Ctrl", Mod = true, Vk = (ushort)System.Windows.Forms.Keys.ControlKey, Pos = "A99", X = 0, Y = adjust_y, Width = key_size*4});
            left_blist.Add(new HwKeyPos { Code = "Win", Mod = true, Vk = (ushort)System.Windows.Forms.Keys.LWin, Pos = "A00", X = key_size * 4 + 2, Y = adjust_y});
            left_blist.Add(new HwKeyPos { Code = "Alt", Mod = true, Vk = (ushort)System.Windows.Forms.Keys.Menu, Pos = "A01", X = 72, Y = adjust_y, Width = key_size*4});
            // 0x81 here and 0x82 on the right thumb key are literals with no Keys member and no
            // control_names entry, and JP106Keyboard maps both A05 and A06 to scancode 0.
            left_blist.Add(new HwKeyPos { Code = "親指左", Mod = true, Vk = 0x81, Pos = "A05", X = 152, Y = adjust_y, Width = key_size * 6 + 4});

            // X = 0 + 192 + 24 = 216 and width 10*6+4 = 64, so this key ends at 280, exactly where
            // space starts with the same width.
            right_blist.Add(new HwKeyPos { Code = "親指右", Mod = true, Vk = 0x82, Pos = "A06", X = adjust_x + 192+24, Y = adjust_y, Width = key_size * 6 + 4});
            // The space label is a single blank, and unlike the thumb keys beside it the key is
            // not marked Mod.
            right_blist.Add(new HwKeyPos { Code = " ", Vk = (ushort)System.Windows.Forms.Keys.Space, Pos = "A04", X = adjust_x + 256+24, Y = adjust_y, Width = key_size * 6 + 4});
            // 0xF2 is the code that control_names names "ひらがな", although this entry's label is
            // "かな".
            right_blist.Add(new HwKeyPos { Code = "かな", Vk = 0xF2, Pos = "A09", X = 344, Y = adjust_y});
            // Right Alt reuses Menu and right Ctrl reuses ControlKey, so a consumer that keys by
            // Vk sees one code for both halves.
            right_blist.Add(new HwKeyPos { Code = "Alt", Mod = true, Vk = (ushort)System.Windows.Forms.Keys.Menu, Pos = "A10", X = 375, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "Apps", Vk = (ushort)System.Windows.Forms.Keys.Apps, Pos = "A11", X = 406, Y = adjust_y});
            right_blist.Add(new HwKeyPos { Code = "Ctrl", Mod = true, Vk = (ushort)System.Windows.Forms.Keys.ControlKey, Pos = "A12", X = 437, Y = adjust_y, Width = key_size*4});

            //事前用キー
            adjust_x = key_size + 6;
            // Extra row at Y 92, below the A row; the offset 16 puts 無変換 at X = 16 + 160 = 176.
            adjust_y = 92;

            left_blist.Add(new HwKeyPos { Code = "無変換", Vk = (ushort)System.Windows.Forms.Keys.IMENonconvert, Pos = "A03", X = adjust_x + 160, Y = adjust_y, Width = key_size*4});
            // 変換 at 216 lies directly under the right thumb key (also at X 216), while 無変換 at 176
            // sits under part of the left thumb key, which spans 152 to 216.
            right_blist.Add(new HwKeyPos { Code = "変換", Vk = (ushort)System.Windows.Forms.Keys.IMEConvert, Pos = "A08", X = 216, Y = adjust_y, Width = key_size*4});
        }
    }
}
