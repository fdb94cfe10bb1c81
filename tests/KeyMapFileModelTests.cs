using System.IO;
using Xunit;

namespace zalrerix.Tests
{
    public class KeyMapFileModelTests
    {
        [Fact]
        public void SaveThenLoadGivesBackEveryValue()
        {
            var model = new KeyMapFileModel { FileDescription = "親指シフト", LayoutName = "JP106" };
            model.Replace(new KeyDefinition { Location = "D01", Type = EKeyType.GRAPH_KEY, Chars = new[] { "。", "ぁ", "え" } });
            model.Replace(new KeyDefinition { Location = "A03", Type = EKeyType.CONTROL_KEY, Control = 0x08 });
            string path = Path.GetTempFileName();
            model.Save(path);

            var loaded = new KeyMapFileModel();
            loaded.Load(path);
            File.Delete(path);

            Assert.Equal("親指シフト", loaded.FileDescription);
            Assert.Equal("JP106", loaded.LayoutName);
            Assert.True(loaded.UseSeparateShift);
            Assert.Equal(2, loaded.KeyMap.Count);
            Assert.Equal(EKeyType.GRAPH_KEY, loaded.FindKey("D01").Type);
            Assert.Equal(new[] { "。", "ぁ", "え" }, loaded.FindKey("D01").Chars);
            Assert.Equal(EKeyType.CONTROL_KEY, loaded.FindKey("A03").Type);
            Assert.Equal((ushort)0x08, loaded.FindKey("A03").Control);
        }
    }
}
