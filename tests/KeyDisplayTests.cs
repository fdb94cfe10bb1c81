/*
 * Checks that a KeyDisplay built on CopyKey's result can be edited without changing the
 * KeyDefinition held by the document.
 */
using Xunit;
using zalrerix.editor;

namespace zalrerix.Tests
{
    public class KeyDisplayTests
    {
        [Fact]
        public void EditingTheDialogsCopyLeavesTheDocumentsKeyAsItWas()
        {
            CLayout layout = new KmfDocument().Layout;
            var key = new KeyDefinition { Location = "D01", Type = EKeyType.GRAPH_KEY, Chars = new[] { "a", "b", "c" } };
            var line = new KeyDisplay(layout, key);

            // The dialog is given its own KeyDisplay over a copy, as an editor dialog would be,
            // rather than the shown line's key itself.
            var dialog_data = new KeyDisplay(layout, line.CopyKey());
            dialog_data.UnshiftedChar = "x";
            dialog_data.RightChar = "z";
            dialog_data.KeyType = (int)EKeyType.CONTROL_KEY;

            Assert.Equal(new[] { "a", "b", "c" }, key.Chars);
            Assert.Equal(EKeyType.GRAPH_KEY, key.Type);
            // The edits land in slots 0 and 2 of Chars, the unshifted and right-shift characters,
            // so the middle "b" stays.
            Assert.Equal(new[] { "x", "b", "z" }, dialog_data.CopyKey().Chars);
        }
    }
}
