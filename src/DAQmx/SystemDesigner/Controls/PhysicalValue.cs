using NationalInstruments.DAQmx.SystemDesigner.Controls.TableCommon;

namespace NationalInstruments.DAQmx.SystemDesigner.Controls
{
    /// <summary>
    /// A value in its units, with the range it may take. A row that has no such value keeps one
    /// with HasValue false, and its cell is disabled.
    /// </summary>
    public class PhysicalValue
    {
        #region Fields

        private Range<double> _range;

        #endregion Fields

        #region Constructors

        public PhysicalValue(double value, string units, double minimum, double maximum)
        {
            Value = value;
            Units = units;
            _range = new Range<double>(minimum, maximum);
            HasValue = true;
        }

        #endregion Constructors

        #region Public Properties

        public double Value
        {
            get; set;
        }

        public string Units
        {
            get; private set;
        }

        public bool HasValue
        {
            get; set;
        }

        #endregion Public Properties

        #region Public Methods

        public Range<double> GetRange()
        {
            return _range;
        }

        /// <summary>
        /// Takes everything from the source, HasValue included.
        /// </summary>
        public void DeepCopy(PhysicalValue source)
        {
            Value = source.Value;
            Units = source.Units;
            _range = source._range;
            HasValue = source.HasValue;
        }

        #endregion Public Methods
    }
}
