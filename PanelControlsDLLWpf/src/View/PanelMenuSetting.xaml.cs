/*
 * Switches among five setting views (mute, gain, mixer, command, preset) with one radio button
 * each. A single Checked handler recomputes every view's visibility from the buttons' current
 * states, and LanguageChanged relabels the buttons and forwards the index to each view.
 */
using PanelControlsDLL.CustomClass;
using PanelControlsDLL.Wpf.CustomControl;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PanelControlsDLL.Wpf.View
{
    /// <summary>
    /// PanelMenuSetting.xaml 的交互逻辑
    /// </summary>
    public partial class PanelMenuSetting : UserControl
    {
        List<RadioButton> radioButtons = null;
        public PanelMenuSetting()
        {
            InitializeComponent();
            this.radioButtons = new List<RadioButton>()
            {
                this.rad_cmd,this.rad_gain,this.rad_mixer,this.rad_mute,this.rad_preset
            };
            foreach (RadioButton rb in radioButtons)
                rb.Checked += Rad_Checked;
            // Set after the handlers are wired so the handler runs and the mute view starts
            // visible.
            rad_mute.IsChecked = true;
        }

        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            // Reads all five buttons rather than the sender, so the result does not depend on
            // which one fired; .Value assumes no button is in the indeterminate (null) state.
            this.Mute_View.Visibility = rad_mute.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            this.Gain_View.Visibility = rad_gain.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            this.Mixer_View.Visibility = rad_mixer.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            this.Command_View.Visibility = rad_cmd.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            this.Preset_View.Visibility = rad_preset.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Relabels the five buttons, then passes the same index to each view so their own text
        /// follows.
        /// </summary>
        public void LanguageChanged(int index)
        {
            this.rad_mute.Content = LanguageConfig.Mute[index];
            this.rad_cmd.Content = LanguageConfig.Command[index];
            this.rad_gain.Content = LanguageConfig.Gain[index];
            this.rad_mixer.Content = LanguageConfig.Mixer[index];
            this.rad_preset.Content = LanguageConfig.Preset[index];
            this.Mute_View.LanguageChanged(index);
            this.Gain_View.LanguageChanged(index);
            this.Preset_View.LanguageChanged(index);
            this.Mixer_View.LanguageChanged(index);
            this.Command_View.LanguageChanged(index);
        }
    }
}
