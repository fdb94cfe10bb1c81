/*
 * Checks the keyboard drawn by HwKeyPos.CreateHwKeyboard, which comes in left and right halves,
 * and checks CLayout's lookup from scan code to location.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using zalrerix.editor;

namespace zalrerix.Tests
{
    public class LayoutTests
    {
        [Fact]
        public void TheDrawnKeyboardHasEachPositionOnce()
        {
            HwKeyPos.CreateHwKeyboard(out List<HwKeyPos> left, out List<HwKeyPos> right);

            var all = left.Concat(right).Select(k => k.Pos).ToList();
            Assert.NotEmpty(left);
            Assert.NotEmpty(right);
            // If any Pos appears more than once, Distinct makes the second count smaller than the
            // first.
            Assert.Equal(all.Count, all.Distinct().Count());
        }

        [Fact]
        public void EachLetterKeyIsLabelledWithItsLetter()
        {
            HwKeyPos.CreateHwKeyboard(out List<HwKeyPos> left, out List<HwKeyPos> right);

            // For letter keys the virtual-key code is the upper-case ASCII letter, so the label
            // must be that same single character.
            foreach (var k in left.Concat(right).Where(k => k.Vk >= 'A' && k.Vk <= 'Z'))
                Assert.Equal(((char)k.Vk).ToString(), k.Code);
        }

        [Fact]
        public void ADetectedScancodeGivesItsLocation()
        {
            CLayout layout = new KmfDocument().Layout;

            // Scan code 0x10 maps to D01, while 0xff maps to no location and the lookup returns
            // null instead of throwing.
            Assert.Equal("D01", layout.lookup_loc_by_scancode(0x10));
            Assert.Null(layout.lookup_loc_by_scancode(0xff));
        }
    }
}
