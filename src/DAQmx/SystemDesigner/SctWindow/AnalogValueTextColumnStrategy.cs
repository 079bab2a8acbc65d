/*
 * Lets a data grid show PhysicalValue properties in an analog value text column, and copies one
 * such value onto another during a bulk edit while keeping the target's HasValue flag.
 */
using NationalInstruments.DAQmx.SystemDesigner.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace NationalInstruments.DAQmx.SystemDesigner.SctWindow
{
    public class AnalogValueTextColumnStrategy : ICustomColumnStrategy
    {
        #region Public Properties

        /// <summary>
        /// CustomDataGrid keys its strategies by this type and matches it exactly against a
        /// generated column's property type and a cell value's runtime type.
        /// </summary>
        public Type DataType
        {
            get
            {
                return typeof(PhysicalValue);
            }
        }

        #endregion Public Properties

        #region ICustomColumnStrategy Implementation

        public DataGridColumn CreateColumn(DataGridBoundColumn originalColumn)
        {
            var column = new DataGridAnalogValueTextColumn();
            column.Header = originalColumn.Header;
            column.Binding = originalColumn.Binding;
            column.IsReadOnly = false;
            return column;
        }

        /// <summary>
        /// HasValue is read before DeepCopy and restored afterwards, so a row whose value was empty
        /// keeps an empty, disabled cell even when the source has a value.
        /// </summary>
        public void CopyValue(object target, object source)
        {
            var srcValue = (PhysicalValue)source;
            var destValue = (PhysicalValue)target;
            var originalHasValue = destValue.HasValue;
            destValue.DeepCopy(srcValue);
            destValue.HasValue = originalHasValue;
        }

        #endregion ICustomColumnStrategy Implementation
    }
}
