/*
 * DataGrid column for PhysicalValue properties that shows each value as text with units and edits
 * it in a TextBox. Both elements bind to the PhysicalValue's Value through PhysicalValueParser.
 * That parser formats to five significant digits with metric units, and it parses typed text back,
 * clamping it to the value's range. A PhysicalValue that is missing or has no value gives a
 * disabled, unbound cell and an unbound text box.
 */
using NationalInstruments.Controls;
using NationalInstruments.Controls.Primitives;
using NationalInstruments.DAQmx.SystemDesigner.Controls;
using NationalInstruments.DAQmx.SystemDesigner.Controls.TableCommon;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace NationalInstruments.DAQmx.SystemDesigner.SctWindow
{
    public class DataGridAnalogValueTextColumn : DataGridBoundColumn
    {
        /// <summary>
        /// The binding source is the PhysicalValue object, not the row, so an edit writes straight
        /// to its Value. Focus moves into the box once it loads, so typing goes there.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var textBox = new TextBox();
            var physicalValue = GetValueFromDataItem(dataItem);
            if (physicalValue?.HasValue == true)
            {
                // Five significant digits, with units taken from the PhysicalValue.
                var valueFormatter = new DoubleValueFormatter(
                    DoubleFormattingMode.SignificantDigits,
                    5,
                    true,
                    new MetricUnits(physicalValue.Units));
                var binding = new Binding()
                {
                    Source = physicalValue,
                    Path = new PropertyPath("Value"),
                    Converter = new PhysicalValueParser(
                        valueFormatter,
                        physicalValue.GetRange())
                };
                textBox.SetBinding(TextBox.TextProperty, binding);
                textBox.Loaded += (s, e) => textBox.Focus();
            }
            return textBox;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var textBlock = new TextBlock();
            var physicalValue = GetValueFromDataItem(dataItem);
            if (physicalValue?.HasValue == true)
            {
                var valueFormatter = new DoubleValueFormatter(
                    DoubleFormattingMode.SignificantDigits,
                    5,
                    true,
                    new MetricUnits(physicalValue.Units));
                var binding = new Binding()
                {
                    Source = physicalValue,
                    Path = new PropertyPath("Value"),
                    Converter = new PhysicalValueParser(
                        valueFormatter,
                        physicalValue.GetRange())
                };
                textBlock.SetBinding(TextBlock.TextProperty, binding);
                // Enabled state is set each time the element is generated, so a value that gains
                // HasValue becomes editable once its row is rebuilt, for example by RefreshItem.
                cell.IsEnabled = true;
            }
            else
                cell.IsEnabled = false;
            return textBlock;
        }

        /// <summary>
        /// Reads the column's bound property from the row by reflection; gives null when the
        /// property is missing or does not hold a PhysicalValue.
        /// </summary>
        private PhysicalValue GetValueFromDataItem(object dataItem)
        {
            var binding = (Binding)Binding;
            return dataItem.GetType().GetProperty(binding.Path.Path)?.GetValue(dataItem) as PhysicalValue;
        }

        private class PhysicalValueParser : IValueConverter
        {
            private DoubleValueFormatter _valueFormatter;
            private Range<double> _valueRange;

            /// <summary>
            /// Unbounded range, so parsed values are never clamped.
            /// </summary>
            public PhysicalValueParser(DoubleValueFormatter valueFormatter)
                : this(valueFormatter, new Range<double>(double.NegativeInfinity, double.PositiveInfinity))
            {
            }

            public PhysicalValueParser(
                DoubleValueFormatter valueFormatter,
                Range<double> valueRange)
            {
                _valueFormatter = valueFormatter;
                _valueRange = valueRange;
            }

            /// <summary>
            /// Formats with the current UI culture rather than the culture passed by the binding.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return _valueFormatter.FormatValueWithUnit(
                    (double)value,
                    new ValuePresenterArgs(null, CultureInfo.CurrentUICulture));

            }

            /// <summary>
            /// Text that fails to parse is returned unchanged. A parsed number is clamped into the
            /// range and returned as invariant-culture text: with a range of 0 to 10, text that
            /// parses to 12 gives "10".
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (!_valueFormatter.TryParse(
                    value as string,
                    new ValuePresenterArgs(null, CultureInfo.CurrentUICulture),
                    out double newValue))
                    return value;
                return Math.Min(Math.Max(newValue, _valueRange.Minimum), _valueRange.Maximum)
                    .ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
