/*
 * Builds a form with a label two panels deep and checks that constructing FontHelper raises the
 * static GlobalFontChanged once and sets CommonFont to 9 divided by DpixRatio, that
 * CommonFontChanged raises it again, and that ChangeFontSize carries the common font's size and
 * family down through nested controls, optionally enlarged.
 */
using System;
using System.Windows.Forms;
using Common.Inf;
using Xunit;

namespace Tests.CommonInf
{
    public class FontHelperTests
    {
        [Fact]
        public void BuildsSharedFontTellsSubscribersAndReachesNestedControls()
        {
            using (Form form = new Form())
            {
                Panel outer = new Panel();
                Panel inner = new Panel();
                Label deep = new Label();
                inner.Controls.Add(deep);
                outer.Controls.Add(inner);
                form.Controls.Add(outer);

                int raised = 0;
                EventHandler<EventArgs> handler = (s, e) => raised++;
                FontHelper.GlobalFontChanged += handler;
                try
                {
                    FontHelper helper = new FontHelper(form);
                    Assert.Equal(1, raised);
                    // The last argument compares to three decimal places, because the size is a
                    // float derived by division.
                    Assert.Equal(9 / FontHelper.DpixRatio, FontHelper.CommonFont.Size, 3);
                    helper.CommonFontChanged();
                    Assert.Equal(2, raised);
                }
                finally
                {
                    // The event is static, so the handler is removed even when an assert fails;
                    // left attached, it would keep counting in later tests.
                    FontHelper.GlobalFontChanged -= handler;
                }

                FontHelper.ChangeFontSize(form.Controls);
                Assert.Equal(FontHelper.CommonFont.Size, deep.Font.Size, 3);
                Assert.Equal(FontHelper.CommonFont.FontFamily.Name, deep.Font.FontFamily.Name);

                FontHelper.ChangeFontSize(form.Controls, 3);
                Assert.Equal(FontHelper.CommonFont.Size + 3, deep.Font.Size, 3);
                Assert.Equal(FontHelper.CommonFont.Size + 3, outer.Font.Size, 3);
            }
        }
    }
}
