/*
 * Tests KeyMapFileModel's XML reading and writing. Most tests either write a file with Save and
 * read it back with Load, or load a hand-written file. Each temporary file is deleted in a finally
 * block, even when the test fails. The tests cover which values survive the round trip, how the
 * shift blocks map onto the three entries of Chars, which errors bad input raises, and whether the
 * file is released after a failed save.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Xunit;

namespace zalrerix.Tests
{
    public class KeyMapFileModelTests
    {
        /// <summary>
        /// Wraps body in a fixed header that sets useSeparateShift to true, layout to JP106 and a
        /// description, so each test supplies only its keyMap blocks.
        /// </summary>
        static KeyMapFileModel load_text(string body)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<keyboard locale=\"ja\">\n"
                + "  <settings useSeparateShift=\"true\" />\n  <settings layout=\"JP106\" />\n"
                + "  <description>手書き</description>\n" + body + "</keyboard>\n");
            try
            {
                var model = new KeyMapFileModel();
                model.Load(path);
                return model;
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Also gives back the raw saved text through text, so a test can check the XML itself as
        /// well as the reloaded model.
        /// </summary>
        static KeyMapFileModel save_and_load(KeyMapFileModel model, out string text)
        {
            string path = Path.GetTempFileName();
            try
            {
                model.Save(path);
                text = File.ReadAllText(path);
                var loaded = new KeyMapFileModel();
                loaded.Load(path);
                return loaded;
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SaveThenLoadGivesBackEveryValue()
        {
            var model = new KeyMapFileModel { FileDescription = "親指シフト", LayoutName = "JP106" };
            model.Replace(new KeyDefinition { Location = "D01", Type = EKeyType.GRAPH_KEY, Chars = new[] { "。", "ぁ", "え" } });
            model.Replace(new KeyDefinition { Location = "A03", Type = EKeyType.CONTROL_KEY, Control = 0x08 });

            var loaded = save_and_load(model, out _);

            Assert.Equal("親指シフト", loaded.FileDescription);
            Assert.Equal("JP106", loaded.LayoutName);
            // UseSeparateShift is never set on this model, yet it reads back as true.
            Assert.True(loaded.UseSeparateShift);
            Assert.Equal(2, loaded.KeyMap.Count);
            Assert.Equal(EKeyType.GRAPH_KEY, loaded.FindKey("D01").Type);
            Assert.Equal(new[] { "。", "ぁ", "え" }, loaded.FindKey("D01").Chars);
            Assert.Equal(EKeyType.CONTROL_KEY, loaded.FindKey("A03").Type);
            Assert.Equal((ushort)0x08, loaded.FindKey("A03").Control);
        }

        [Fact]
        public void LoadReadsAHandWrittenFile()
        {
            // The block with no modifiers fills Chars[0], the shiftL block fills Chars[1] and the
            // shiftR block fills Chars[2], so D01 ends up as a, b, c.
            var model = load_text(
                "  <keyMap>\n    <map iso=\"D01\" to=\"a\" />\n    <map iso=\"A03\" control=\"BACKSPACE\" />\n  </keyMap>\n"
                + "  <keyMap modifiers=\"shiftL\">\n    <map iso=\"D01\" to=\"b\" />\n  </keyMap>\n"
                + "  <keyMap modifiers=\"shiftR\">\n    <map iso=\"D01\" to=\"c\" />\n  </keyMap>\n");

            Assert.Equal("手書き", model.FileDescription);
            Assert.Equal("JP106", model.LayoutName);
            Assert.True(model.UseSeparateShift);
            Assert.Equal(new[] { "a", "b", "c" }, model.FindKey("D01").Chars);
            Assert.Equal(EKeyType.CONTROL_KEY, model.FindKey("A03").Type);
            // The control name BACKSPACE in the file is read as the code 0x08.
            Assert.Equal((ushort)0x08, model.FindKey("A03").Control);
        }

        [Fact]
        public void SharedShiftSavesNoRightShiftBlockAndLoadsBackShared()
        {
            var model = new KeyMapFileModel { UseSeparateShift = false };
            model.Replace(new KeyDefinition { Location = "D01", Type = EKeyType.GRAPH_KEY, Chars = new[] { "a", "b", "c" } });

            var loaded = save_and_load(model, out string text);

            // With shared shift, the saved file has a single "shift" block and no shiftR block.
            Assert.Contains("modifiers=\"shift\"", text);
            Assert.DoesNotContain("shiftR", text);
            Assert.False(loaded.UseSeparateShift);
            // The right-shift entry "c" is not saved, so it comes back as null.
            Assert.Equal(new[] { "a", "b", null }, loaded.FindKey("D01").Chars);
        }

        [Fact]
        public void CharactersThatXmlMustEscapeSurvive()
        {
            var model = new KeyMapFileModel { FileDescription = "<a & \"b\">" };
            model.Replace(new KeyDefinition { Location = "D01", Type = EKeyType.GRAPH_KEY, Chars = new[] { "<", "&", "\"" } });

            var loaded = save_and_load(model, out _);

            Assert.Equal("<a & \"b\">", loaded.FileDescription);
            // The description and the characters must be escaped when written and unescaped when
            // read, or these values would break the file or change.
            Assert.Equal(new[] { "<", "&", "\"" }, loaded.FindKey("D01").Chars);
        }

        [Fact]
        public void LocationIsReadUpperCased()
        {
            var model = load_text("  <keyMap>\n    <map iso=\"d01\" to=\"a\" />\n  </keyMap>\n  <keyMap modifiers=\"shiftL\">\n    <map iso=\"D01\" to=\"b\" />\n  </keyMap>\n");

            // The lower-case "d01" and the upper-case "D01" become one key under "D01", which then
            // holds both characters.
            Assert.Equal(new[] { "D01" }, model.KeyMap.Keys);
            Assert.Equal(new[] { "a", "b", null }, model.FindKey("D01").Chars);
        }

        [Theory]
        [InlineData("<map to=\"a\" />")]
        [InlineData("<map iso=\"D01\" />")]
        public void AMapWithoutIsoOrWithoutTargetIsAnXmlError(string map)
        {
            // Each case leaves out one required attribute of map, iso or the target, and Load
            // reports this as an XmlException.
            Assert.Throws<XmlException>(() => load_text("  <keyMap>" + map + "</keyMap>\n  <keyMap modifiers=\"shift\" />\n"));
        }

        [Fact]
        public void AnUnknownControlNameIsNotFound()
        {
            // A well-formed file with a control name outside the known names fails with
            // KeyNotFoundException, not with XmlException.
            Assert.Throws<KeyNotFoundException>(() => load_text("  <keyMap><map iso=\"A03\" control=\"NOSUCHKEY\" /></keyMap>\n  <keyMap modifiers=\"shift\" />\n"));
        }

        [Fact]
        public void AFailedSaveLetsGoOfTheFile()
        {
            var model = new KeyMapFileModel { FileDescription = "", LayoutName = "JP106" };
            // Control code 0 has no name to write, so Save throws partway through the file.
            model.Replace(new KeyDefinition { Location = "A03", Type = EKeyType.CONTROL_KEY, Control = 0 });
            string path = Path.GetTempFileName();
            try
            {
                Assert.Throws<KeyNotFoundException>(() => model.Save(path));
                // Opening with FileShare.None succeeds only if Save closed its handle when it
                // threw; otherwise this line throws an IOException.
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
