using System;
using System.Windows.Controls;

namespace NationalInstruments.DAQmx.SystemDesigner.SctWindow
{
    /// <summary>
    /// Makes the column for properties of one type and copies such a value in a bulk edit.
    /// </summary>
    public interface ICustomColumnStrategy
    {
        /// <summary>
        /// The exact property type that this strategy handles.
        /// </summary>
        Type DataType
        {
            get;
        }

        DataGridColumn CreateColumn(DataGridBoundColumn originalColumn);

        /// <summary>
        /// Copies the edited value in source into the row's own value in target.
        /// </summary>
        void CopyValue(object target, object source);
    }
}
