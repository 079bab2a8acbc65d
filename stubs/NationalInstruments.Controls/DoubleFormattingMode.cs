// Stand-in for the outside NationalInstruments.Controls library, which can't be had here: only
// what the dialog calls.
namespace NationalInstruments.Controls
{
    public enum DoubleFormattingMode
    {
        /// <summary>
        /// The formatter's digit count is a count of significant digits.
        /// </summary>
        SignificantDigits
    }
}
