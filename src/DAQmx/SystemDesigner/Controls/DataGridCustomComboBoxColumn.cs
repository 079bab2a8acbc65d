/*
 * Shows a row's SelectorList property as plain text of its selected choice. While the cell is
 * edited, it shows a ComboBox over the choices instead, with its SelectedIndex bound two-way to
 * the list. Both builders find the list through GetValueFromDataItem, which reads the property
 * named by the column's Binding path from the row by reflection.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace NationalInstruments.DAQmx.SystemDesigner.Controls
{
    /// <summary>
    /// Shows a row's SelectorList as its selected choice and edits it with a combo box.
    /// </summary>
    public class DataGridCustomComboBoxColumn : DataGridBoundColumn
    {
        #region DataGridBoundColumn Overrides

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var comboBox = new ComboBox();
            var selectorList = GetValueFromDataItem(dataItem);
            // A row lacking that property, or holding something other than a SelectorList there,
            // gets an empty combo box.
            if (selectorList != null)
            {
                comboBox.ItemsSource = selectorList.Choices;
                var binding = new Binding()
                {
                    Source = selectorList,
                    Path = new PropertyPath("SelectedIndex"),
                    Mode = BindingMode.TwoWay
                };
                // TwoWay writes each picked index straight back into the row's SelectorList.
                comboBox.SetBinding(Selector.SelectedIndexProperty, binding);
            }
            return comboBox;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var selectorList = GetValueFromDataItem(dataItem);
            // An index outside the choices shows an empty cell.
            return new TextBlock()
            {
                Text = selectorList?.Choices.ElementAtOrDefault(selectorList.SelectedIndex)
            };
        }

        #endregion DataGridBoundColumn Overrides

        #region Private Methods

        private SelectorList GetValueFromDataItem(object dataItem)
        {
            // The column's Binding must be a Binding whose path is a single property name of the
            // row, such as "Bridge"; the cast throws for any other binding type.
            var binding = (Binding)Binding;
            return dataItem.GetType().GetProperty(binding.Path.Path)?.GetValue(dataItem) as SelectorList;
        }

        #endregion Private Methods
    }
}
