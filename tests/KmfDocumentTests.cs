using Xunit;
using zalrerix.editor;

namespace zalrerix.Tests
{
    public class KmfDocumentTests
    {
        [Fact]
        public void UpdatePropertyMarksTheDocumentChangedAndGivesBackTheNewValues()
        {
            var doc = new KmfDocument();
            var prop = doc.get_file_property();
            prop.Description = "説明";
            prop.UseSeparateShift = 0;

            doc.update_property(prop);

            Assert.True(doc.IsDirty);
            var now = doc.get_file_property();
            Assert.Equal("説明", now.Description);
            Assert.Equal(0, now.UseSeparateShift);
            Assert.Equal(0, now.Layout);
        }
    }
}
