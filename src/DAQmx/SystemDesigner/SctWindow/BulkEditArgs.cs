/*
 * Holds what CustomDataGrid records when a cell edit ends with several rows selected: the edited
 * column, the item edited in place and a list of the selected items.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace NationalInstruments.DAQmx.SystemDesigner.SctWindow
{
    internal class BulkEditArgs
    {
        #region Public Properties

        public DataGridBoundColumn Column
        {
            get; set;
        }

        public IList<object> SelectedItems
        {
            get; set;
        }

        public object EditedItem
        {
            get; set;
        }

        #endregion Public Properties
    }
}
