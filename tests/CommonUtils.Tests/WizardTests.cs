/*
 * Steps a three-page Wizard with its Next button. A CloseFromNext handler that sets e.Page to the
 * current page keeps the wizard there without raising the next page's ShowFromNext. Once it stops
 * doing so, Next moves on and enables Back, and Next on the last page sets the host form's
 * DialogResult to OK.
 */
using System.Windows.Forms;
using CommonUtils.Wizard;
using Xunit;

namespace CommonUtils.Tests
{
    public class WizardTests
    {
        [Fact]
        public void NextMovesThroughThePagesStaysWhenAPageSaysSoAndFinishesOnTheLast()
        {
            using (Form form = new Form())
            {
                Wizard.Wizard wizard = new Wizard.Wizard();
                WizardPage first = new WizardPage(), second = new WizardPage(), last = new WizardPage();
                // The pages are added both as child controls and, in the order Next follows, to
                // Pages.
                wizard.Controls.AddRange(new Control[] { first, second, last });
                wizard.Pages.AddRange(new WizardPage[] { first, second, last });
                form.Controls.Add(wizard);
                bool stay = true;
                int secondShown = 0;
                first.CloseFromNext += delegate(object sender, PageEventArgs e) { if (stay) e.Page = first; };
                second.ShowFromNext += delegate { secondShown++; };
                form.Show();
                Assert.True(first.Visible);

                wizard.btnNext.PerformClick();
                Assert.True(first.Visible);
                Assert.Equal(0, secondShown);

                stay = false;
                wizard.btnNext.PerformClick();
                Assert.False(first.Visible);
                Assert.True(second.Visible);
                Assert.Equal(1, secondShown);
                Assert.True(wizard.btnBack.Enabled);

                wizard.btnNext.PerformClick();
                Assert.True(last.Visible);
                // Reaching the last page does not finish yet; only the next click does.
                Assert.Equal(DialogResult.None, form.DialogResult);
                wizard.btnNext.PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }
    }
}
