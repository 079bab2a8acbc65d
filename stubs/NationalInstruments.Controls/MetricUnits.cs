// Stand-in for the outside NationalInstruments.Controls library, which can't be had here: only
// what the dialog calls.
namespace NationalInstruments.Controls
{
    /// <summary>
    /// The unit that metric prefixes go in front of, such as "V" in "mV".
    /// </summary>
    public class MetricUnits
    {
        #region Constructors

        public MetricUnits(string units)
        {
            Units = units ?? string.Empty;
        }

        #endregion Constructors

        #region Public Properties

        public string Units
        {
            get;
        }

        #endregion Public Properties
    }
}
