// Stand-in for the outside NationalInstruments.Controls library, which can't be had here: only
// what the dialog calls.
using NationalInstruments.Controls.Primitives;
using System;
using System.Globalization;

namespace NationalInstruments.Controls
{
    /// <summary>
    /// Writes a value with a metric prefix and its unit, such as "1.5 mV", and reads such text
    /// back.
    /// </summary>
    public class DoubleValueFormatter
    {
        #region Fields

        /// <summary>
        /// From 10^-12 to 10^12, three powers of ten apart; the empty prefix is 10^0 and "\u00B5"
        /// is the micro sign.
        /// </summary>
        private static readonly string[] _metricPrefixes = { "p", "n", "\u00B5", "m", string.Empty, "k", "M", "G", "T" };
        private const int _noPrefixIndex = 4;

        private readonly int _digits;
        private readonly bool _hideTrailingZeros;
        private readonly string _units;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// SignificantDigits, the only mode, makes digits a count of significant digits.
        /// </summary>
        public DoubleValueFormatter(DoubleFormattingMode mode, int digits, bool hideTrailingZeros, MetricUnits units)
        {
            _digits = digits;
            _hideTrailingZeros = hideTrailingZeros;
            _units = units.Units;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Scales the value by the prefix that puts its size at 1 or more and under 1000 (0 stays
        /// 0) and rounds it to the significant digits: 0.0015 in "V" gives "1.5 mV".
        /// </summary>
        public string FormatValueWithUnit(double value, ValuePresenterArgs args)
        {
            // The exponent is read after rounding, so 999.996 becomes 1 k rather than 1000.
            var exponent = 0;
            if (value != 0)
            {
                var scientific = value.ToString("E" + (_digits - 1), CultureInfo.InvariantCulture);
                exponent = int.Parse(scientific.Substring(scientific.IndexOf('E') + 1), CultureInfo.InvariantCulture);
            }
            var prefixIndex = Math.Min(Math.Max(_noPrefixIndex + (int)Math.Floor(exponent / 3.0), 0), _metricPrefixes.Length - 1);
            var prefixExponent = 3 * (prefixIndex - _noPrefixIndex);
            var decimals = Math.Max(0, _digits - 1 - (exponent - prefixExponent));
            var text = Scale(value, -prefixExponent).ToString("F" + decimals, args.Culture);
            var decimalSeparator = args.Culture.NumberFormat.NumberDecimalSeparator;
            if (_hideTrailingZeros && text.Contains(decimalSeparator))
            {
                text = text.TrimEnd('0');
                if (text.EndsWith(decimalSeparator, StringComparison.Ordinal))
                    text = text.Substring(0, text.Length - decimalSeparator.Length);
            }
            return (text + " " + _metricPrefixes[prefixIndex] + _units).TrimEnd();
        }

        /// <summary>
        /// Reads a number, then optionally a metric prefix and the unit, spaces optional: "2.5 mV",
        /// "2.5mV" and "2.5m" all give 0.0025. Returns false for text with no number.
        /// </summary>
        public bool TryParse(string text, ValuePresenterArgs args, out double value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            text = text.Trim();
            if (_units.Length > 0 && text.EndsWith(_units, StringComparison.Ordinal))
                text = text.Substring(0, text.Length - _units.Length).TrimEnd();
            var prefixExponent = 0;
            var prefixIndex = text.Length > 0 ? Array.IndexOf(_metricPrefixes, text.Substring(text.Length - 1)) : -1;
            if (prefixIndex >= 0)
            {
                prefixExponent = 3 * (prefixIndex - _noPrefixIndex);
                text = text.Substring(0, text.Length - 1).TrimEnd();
            }
            if (!double.TryParse(text, NumberStyles.Float, args.Culture, out value))
                return false;
            value = Scale(value, prefixExponent);
            return true;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Multiplies by 10^exponent, dividing for a negative one so that 2.5 / 1000 is exactly
        /// the nearest double to 0.0025.
        /// </summary>
        private static double Scale(double value, int exponent)
        {
            return exponent >= 0 ?
                value * Math.Pow(10, exponent) :
                value / Math.Pow(10, -exponent);
        }

        #endregion Private Methods
    }
}
