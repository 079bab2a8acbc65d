using System;
using System.Windows.Controls;

namespace NationalInstruments.DAQmx.SystemDesigner.SctWindow
{
    /// <summary>
    /// Tells which item of which grid was changed by an edit.
    /// </summary>
    public class DataGridItemChangedEventArgs : EventArgs
    {
        #region Constructors

        public DataGridItemChangedEventArgs(DataGrid dataGrid, object item)
        {
            DataGrid = dataGrid;
            Item = item;
        }

        #endregion Constructors

        #region Public Properties

        public DataGrid DataGrid
        {
            get;
        }

        public object Item
        {
            get;
        }

        #endregion Public Properties
    }
}
