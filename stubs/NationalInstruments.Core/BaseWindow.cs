// Stand-in for the outside NationalInstruments.Core library, which can't be had here: only what
// the dialog calls.
using System.Windows;
using System.Windows.Controls;

namespace NationalInstruments.Core
{
    /// <summary>
    /// The window that the dialog derives from. Its resources hold the plain implicit styles that
    /// the dialog looks up for its text columns.
    /// </summary>
    public class BaseWindow : Window
    {
        #region Constructors

        public BaseWindow()
        {
            Resources.Add(typeof(TextBlock), new Style(typeof(TextBlock)));
            Resources.Add(typeof(TextBox), new Style(typeof(TextBox)));
        }

        #endregion Constructors
    }
}
