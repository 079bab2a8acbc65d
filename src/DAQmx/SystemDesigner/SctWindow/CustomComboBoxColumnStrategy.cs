/*
 * Supplies the data grid column for SelectorList properties and the copy step used when a bulk
 * edit spreads one row's choice to the other selected rows.
 */
using NationalInstruments.DAQmx.SystemDesigner.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace NationalInstruments.DAQmx.SystemDesigner.SctWindow
{
    public class CustomComboBoxColumnStrategy : ICustomColumnStrategy
    {
        #region Public Properties

        public Type DataType
        {
            get
            {
                return typeof(SelectorList);
            }
        }

        #endregion Public Properties

        #region ICustomColumnStrategy Implementation

        public DataGridColumn CreateColumn(DataGridBoundColumn originalColumn)
        {
            var column = new DataGridCustomComboBoxColumn();
            column.Header = originalColumn.Header;
            column.Binding = originalColumn.Binding;
            return column;
        }

        /// <summary>
        /// Only SelectedIndex is copied; the target keeps its own SelectorList object and
        /// everything else it holds.
        /// </summary>
        public void CopyValue(object target, object source)
        {
            var srcValue = (SelectorList)source;
            var destValue = (SelectorList)target;
            destValue.SelectedIndex = srcValue.SelectedIndex;
        }

        #endregion ICustomColumnStrategy Implementation
    }
}
