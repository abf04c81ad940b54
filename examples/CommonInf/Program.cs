/*
 * The form is never shown. Its controls exist only to have their fonts changed and printed, and
 * the using block disposes the form and its children at the end.
 */
using System;
using System.Windows.Forms;
using Common.Inf;

namespace CommonInfExample
{
    /// <summary>
    /// Builds the shared font from a form holding nested controls, applies it with both
    /// ChangeFontSize overloads and prints the sizes the controls end with.
    /// Usage: CommonInfExample.exe [increase]
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // float.Parse follows the current culture, so whether "1.5" or "1,5" parses depends on
            // the machine. A non-numeric argument throws FormatException before the form is built.
            float increase = args.Length > 0 ? float.Parse(args[0]) : 2;
            using (Form form = new Form())
            {
                // The button goes into the group box, not into form.Controls, so its printed size
                // shows whether ChangeFontSize reaches nested controls.
                GroupBox box = new GroupBox { Text = "Group" };
                Button button = new Button { Text = "Nested" };
                box.Controls.Add(button);
                Label label = new Label { Text = "Top" };
                form.Controls.Add(label);
                form.Controls.Add(box);

                // Subscribed before the FontHelper is built, so a change raised from its
                // constructor is printed too.
                FontHelper.GlobalFontChanged += (s, e) => Console.WriteLine("Shared font changed");
                // The instance is not kept; only the static DpixRatio and CommonFont are read
                // below.
                new FontHelper(form);
                Console.WriteLine("DPI ratio: " + FontHelper.DpixRatio);
                Console.WriteLine("Shared font: " + FontHelper.CommonFont.Name + " " + FontHelper.CommonFont.Size);

                FontHelper.ChangeFontSize(form.Controls);
                Console.WriteLine("label " + label.Font.Size + ", group " + box.Font.Size + ", nested button " + button.Font.Size);
                FontHelper.ChangeFontSize(form.Controls, increase);
                Console.WriteLine("with increase " + increase + ": label " + label.Font.Size + ", group " + box.Font.Size + ", nested button " + button.Font.Size);
            }
        }
    }
}
