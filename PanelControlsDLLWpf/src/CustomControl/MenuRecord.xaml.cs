/*
 * Shows one selectable record row with edit and delete buttons and passes mouse input to its owner
 * as three events. Clicking the row while it is unselected marks it selected, recolours it and
 * raises SelectedChanged. Clicking it again does nothing, so only the owner can deselect it, by
 * setting IsSelected to false. Button presses are caught in the tunnelling preview phase, before
 * the buttons handle them.
 */
using PanelControlsDLL.CustomClass;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PanelControlsDLL.Wpf.CustomControl
{
    /// <summary>
    /// MenuRecord.xaml 的逻辑互動
    /// </summary>
    /// 
    /// 使用方法:
    /// 
    ///   <MyNamespace:MenuRecord/>
    /// 
    public partial class MenuRecord : UserControl
    {
        public MenuRecord()
        {
            InitializeComponent();
            btn_del.PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
            btn_edit.PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
        }

        public event EventHandler EditEventHandle;
        public event EventHandler DeleteEventHandle;
        public event EventHandler SelectedChanged;

        private bool _IsSelected = false;

        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button btn = (Button)sender;
            // Any button other than btn_del counts as edit, and both events are raised with null
            // event args.
            if (btn.Equals(btn_del))
                (DeleteEventHandle)?.Invoke(this, null);
            else
                (EditEventHandle)?.Invoke(this, null);

        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (IsSelected == false)
            {
                IsSelected = true;
                (SelectedChanged)?.Invoke(this, null);
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Assigning the current value again skips rebuilding the background brush.
                if (_IsSelected != value)
                { 
                    _IsSelected = value;
                    grid_bkg.Background =(value)? new SolidColorBrush( (Color)ColorConverter.ConvertFromString("#2b6bd1")): new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A4A8B3"));
                }
                
            }
        }

        public void LanguageChanged(int index)
        {
            // index picks the entry in each language table and must be valid for both tables.
            btn_edit.Content = LanguageConfig.edit[index];
            btn_del.Content = LanguageConfig.delete[index];

        }
    }
}
