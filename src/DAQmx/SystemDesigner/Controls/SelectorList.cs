using System.Collections.Generic;

namespace NationalInstruments.DAQmx.SystemDesigner.Controls
{
    /// <summary>
    /// A list of choices and the index of the one selected.
    /// </summary>
    public class SelectorList
    {
        #region Constructors

        public SelectorList(IList<string> choices, int selectedIndex)
        {
            Choices = choices;
            SelectedIndex = selectedIndex;
        }

        #endregion Constructors

        #region Public Properties

        public IList<string> Choices
        {
            get;
        }

        public int SelectedIndex
        {
            get; set;
        }

        #endregion Public Properties
    }
}
