/*
 * Subclasses Button to add two dependency properties, a checked flag and a language index, and
 * asks WPF to redraw the button whenever either one changes, so its rendering can follow them.
 */
using System.Windows;
using System.Windows.Controls;

namespace PanelControlsDLL.Wpf.CustomControl
{
    public class ButtonEx :Button
  {
        /// <summary>
        /// Registered under the name "IsChecked", which is the name XAML and bindings use; the
        /// IsChecked wrapper below reads and writes through this field.
        /// </summary>
        public static readonly DependencyProperty CheckedColorProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(ButtonEx), new PropertyMetadata(false,   DependencyPropertyChanged));
        public static readonly DependencyProperty LanguageIndexProperty = DependencyProperty.Register("LanguageIndex", typeof(int), typeof(ButtonEx), new PropertyMetadata(0, DependencyPropertyChanged));
        /// <summary>
        /// Shared change callback for both properties; InvalidateVisual makes WPF re-render the
        /// button.
        /// </summary>
        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ButtonEx)d).InvalidateVisual();
        }
        public bool IsChecked
        {
            get { return (bool)GetValue(CheckedColorProperty); }
            set { SetValue(CheckedColorProperty, value); }
        }
        public int LanguageIndex
        {
            get { return (int)GetValue(LanguageIndexProperty); }
            set { SetValue(LanguageIndexProperty, value); }
        }
    }
}
