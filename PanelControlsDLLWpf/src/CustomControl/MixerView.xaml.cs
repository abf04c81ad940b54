/*
 * Builds a grid of 64 numbered check boxes and relabels the surrounding captions when the language
 * changes. The constructor gathers the boxes into one ordered list, so each box's Tag holds its
 * one-based position and other code can read that number from Tag instead of the control name.
 */
using PanelControlsDLL.CustomClass;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PanelControlsDLL.Wpf.CustomControl
{
    /// <summary>
    /// MixerView.xaml 的逻辑互動
    /// </summary>
    /// 
    public partial class MixerView : UserControl
    {
        private List<CheckBox> checkBoxes;
        public MixerView()
        {
            InitializeComponent();
             checkBoxes = new List<CheckBox>()
             {
                chk1,chk2,chk3,chk4,chk5,chk6,chk7,chk8,
                chk9,chk10,chk11,chk12,chk13,chk14,chk15,chk16,
                chk17,chk18,chk19,chk20,chk21,chk22,chk23,chk24,
                chk25,chk26,chk27,chk28,chk29,chk30,chk31,chk32,
                chk33,chk34,chk35,chk36,chk37,chk38,chk39,chk40,
                chk41,chk42,chk43,chk44,chk45,chk46,chk47,chk48,
                chk49,chk50,chk51,chk52,chk53,chk54,chk55,chk56,
                chk57,chk58,chk59,chk60,chk61,chk62,chk63,chk64
            };
            // For example, chk1 gets Tag 1 and caption "1", and chk64 gets Tag 64. These captions
            // stay the same in every language.
            for (int i = 0; i < checkBoxes.Count; i++)
            {
                checkBoxes[i].Tag = i + 1;
                checkBoxes[i].Content = (i + 1).ToString();
            }
        }

        public void LanguageChanged(int index)
        {
            // index selects the entry in each language table.
            txt_inp.Text = LanguageConfig.Input[index];
            txt_menuName.Text = LanguageConfig.MenuName[index];
            txt_outp.Text = LanguageConfig.Output[index];
            txt_return.Text = LanguageConfig.btn_return[index];
        }

    }
}
