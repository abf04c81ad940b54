using System;

namespace PanelControlsDLL.CustomClass
{
    /// <summary>
    /// The calls a host program makes into the panel views.
    /// </summary>
    public class InterfaceFunc
    {
        /// <summary>
        /// Current language: 0 English, 1 Chinese, 2 Japanese.
        /// </summary>
        public static int type = 0;

        /// <summary>
        /// Raised with the language index as sender.
        /// </summary>
        public static event EventHandler EventHandler_ChangeLanguage;

        /// <summary>
        /// Sets the language and relabels every view that listens.
        /// </summary>
        /// <param name="index">0：English;1：Chinese;2：Japanese</param>
        public static void ChangeLanguage(int index)
        {
            type = index;
            EventHandler_ChangeLanguage?.Invoke(index, EventArgs.Empty);
        }
    }
}
