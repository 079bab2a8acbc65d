namespace NationalInstruments.DAQmx.SystemDesigner.Controls.TableCommon
{
    /// <summary>
    /// The bounds, both included, that a value is kept within.
    /// </summary>
    public class Range<T>
    {
        #region Constructors

        public Range(T minimum, T maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        #endregion Constructors

        #region Public Properties

        public T Minimum
        {
            get;
        }

        public T Maximum
        {
            get;
        }

        #endregion Public Properties
    }
}
