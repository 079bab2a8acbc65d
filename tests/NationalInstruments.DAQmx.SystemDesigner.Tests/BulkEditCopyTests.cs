/*
 * Checks the CopyValue of two column strategies, each of which copies an edited value into a row's
 * own object. The analog test starts from a disabled row value that differs in every field, so it
 * shows which fields travel.
 */
using NationalInstruments.DAQmx.SystemDesigner.Controls;
using NationalInstruments.DAQmx.SystemDesigner.SctWindow;
using Xunit;

namespace NationalInstruments.DAQmx.SystemDesigner.Tests
{
    /// <summary>
    /// How a bulk edit copies the edited value into each selected row.
    /// </summary>
    public class BulkEditCopyTests
    {
        [Fact]
        public void AnalogValueCopyTakesValueAndUnitsAndKeepsTheRowsHasValue()
        {
            var editedValue = new PhysicalValue(0.0025, "V", 0, 0.01);
            var rowValue = new PhysicalValue(0, "A", -1, 1) { HasValue = false };

            new AnalogValueTextColumnStrategy().CopyValue(rowValue, editedValue);

            Assert.Equal(0.0025, rowValue.Value);
            Assert.Equal("V", rowValue.Units);
            Assert.Equal(0.01, rowValue.GetRange().Maximum);
            // HasValue stays the row's own, unlike PhysicalValue.DeepCopy, which also takes it.
            Assert.False(rowValue.HasValue);
        }

        [Fact]
        public void ChoiceCopyTakesTheSelectedIndex()
        {
            var choices = new[] { "Full bridge", "Half bridge", "Quarter bridge" };
            var rowValue = new SelectorList(choices, 0);

            // The selected index moves from 0 to 2.
            new CustomComboBoxColumnStrategy().CopyValue(rowValue, new SelectorList(choices, 2));

            Assert.Equal(2, rowValue.SelectedIndex);
        }
    }
}
