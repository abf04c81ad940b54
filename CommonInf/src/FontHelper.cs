/*
 * Computes a shared application font from the form's horizontal DPI and pushes it onto control
 * trees. The constructor and CommonFontChanged notify GlobalFontChanged subscribers, and the
 * ChangeFontSize overloads recursively copy CommonFont into controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Common.Inf
{
    public class FontHelper
    {
        #region 全局字体属性

        public  FontHelper(Form form)
        {
            Graphics g = Graphics.FromHwnd(form.Handle);

            // At 144 DPI the ratio is 1.5, so CommonFont becomes 9 / 1.5 = 6 points.
            DpixRatio = g.DpiX / 96;
            g.Dispose();
            CommonFont= new Font(SystemFonts.DefaultFont.FontFamily, 9 / DpixRatio);

            // Only handlers attached before construction are notified, and they receive null event
            // args.
            if (GlobalFontChanged != null)
                GlobalFontChanged(this, null);
        }

        /// <summary>
        /// Static, so every instance and both ChangeFontSize overloads share it.
        /// </summary>
        public static Font CommonFont { get; set; } = SystemFonts.DefaultFont;

        public static float DpixRatio { get; set; } = 1;

        /// <summary>
        /// Raises the event without changing the font; set CommonFont first.
        /// </summary>
        public  void CommonFontChanged()
        {
            if (GlobalFontChanged != null)
                GlobalFontChanged(this, null);
        }

        public static event EventHandler<EventArgs> GlobalFontChanged;
        #endregion

        #region 缩放控件
        /// <summary>
        /// 改变字体大小
        /// </summary>
        /// <param name="parent">控件</param>
        public static void ChangeFontSize(Control.ControlCollection parent)
        {
            // Only the collection's controls and their descendants change, not the container
            // owning the collection.
            foreach (Control child in parent)
            {
                child.Font = new Font(CommonFont.FontFamily, CommonFont.Size);
                if (child.HasChildren)
                {
                    ChangeFontSize(child.Controls);
                }
            }
        }
        public static void ChangeFontSize(Control.ControlCollection parent,float increase)
        {
            foreach (Control child in parent)
            {
                // With a 9-point CommonFont and increase 2, every descendant gets 11 points.
                child.Font =new Font(CommonFont.FontFamily, CommonFont.Size+increase);
                if (child.HasChildren)
                {
                    ChangeFontSize(child.Controls, increase);
                }
            }
        }
        #endregion
    }
}
