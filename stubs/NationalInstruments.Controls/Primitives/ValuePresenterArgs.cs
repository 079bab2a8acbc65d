// Stand-in for the outside NationalInstruments.Controls library, which can't be had here: only
// what the dialog calls.
using System.Globalization;

namespace NationalInstruments.Controls.Primitives
{
    /// <summary>
    /// What a formatter needs of the presenter that shows the value: its culture.
    /// </summary>
    public class ValuePresenterArgs
    {
        #region Constructors

        public ValuePresenterArgs(object presenter, CultureInfo culture)
        {
            Culture = culture;
        }

        #endregion Constructors

        #region Public Properties

        public CultureInfo Culture
        {
            get;
        }

        #endregion Public Properties
    }
}
