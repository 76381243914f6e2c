/*
 * Exercises PropertyPageBase's OK and Apply buttons through a subclass that exposes them. OK calls
 * the ValidateData handler first and calls SaveData only when it returns true, then closes with
 * DialogResult.OK. Apply saves a new item as new and clears both the dirty and the new state, so a
 * later OK saves it as existing.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils.PropertyPage;
using Xunit;

namespace CommonUtils.Tests
{
    public class PropertyPageBaseTests
    {
        private class Sheet : PropertyPageBase
        {
            public Button OK { get { return btnOK; } }
            public Button Apply { get { return btnApply; } }
        }

        [Fact]
        public void OkValidatesThenSavesAndStaysOpenWhenValidationFails()
        {
            using (Sheet sheet = new Sheet())
            {
                List<string> calls = new List<string>();
                bool valid = false;
                sheet.ValidateData += delegate { calls.Add("validate"); return valid; };
                // SaveData receives the isNew flag and the object given to Initialize, so a save
                // records "save True group".
                sheet.SaveData += delegate(bool isNew, PropertyPageBase sender) { calls.Add("save " + isNew + " " + sender.DataObject); };
                sheet.Initialize(true, "group");
                sheet.Show();

                sheet.OK.PerformClick();
                Assert.Equal(new[] { "validate" }, calls);
                // A failed validation leaves DialogResult at None, which keeps the sheet open for
                // correction.
                Assert.Equal(DialogResult.None, sheet.DialogResult);

                valid = true;
                calls.Clear();
                sheet.OK.PerformClick();
                Assert.Equal(new[] { "validate", "save True group" }, calls);
                Assert.Equal(DialogResult.OK, sheet.DialogResult);
            }
        }

        [Fact]
        public void ApplySavesANewItemOnceAsNewAndCleansTheSheet()
        {
            using (Sheet sheet = new Sheet())
            {
                List<bool> saves = new List<bool>();
                sheet.SaveData += delegate(bool isNew, PropertyPageBase sender) { saves.Add(isNew); };
                sheet.Initialize(true, null);
                sheet.Show();
                // Marking the sheet dirty is what enables Apply.
                sheet.IsDirty = true;
                Assert.True(sheet.Apply.Enabled);

                sheet.Apply.PerformClick();
                Assert.False(sheet.IsDirty);
                Assert.False(sheet.Apply.Enabled);
                Assert.False(sheet.IsNew);
                sheet.OK.PerformClick();
                Assert.Equal(new[] { true, false }, saves);
            }
        }
    }
}
