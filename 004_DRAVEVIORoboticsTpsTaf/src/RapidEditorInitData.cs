namespace DRAVEVIO.Robotics.Tps.Taf
{
    /// <summary>
    /// Class used when showing the rapid editor view.
    /// </summary>
    public class RapidEditorInitData
    {
        #region fields
        /// <summary>
        /// No value here is checked, so null names and any row number, including zero or negative,
        /// are kept as given.
        /// </summary>
        private string _taskName;
        private string _moduleName;
        private int _row;
        #endregion

        #region properties
        /// <summary>
        /// The name of the task to be shown in the rapid editor view
        /// </summary>
        public string TaskName
        {
            get { return _taskName; }
            set { _taskName = value; }
        }

        /// <summary>
        /// The name of the module  to be shown in the rapid editor view
        /// </summary>
        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }

        /// <summary>
        /// The row that should be highlighted in the rapid editor view
        /// </summary>
        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Constructs an instance of the RapidEditorInitData class with the task name, 
        /// module name and the row no.
        /// </summary>
        /// <param name="taskName">Task name</param>
        /// <param name="moduleName">Module name</param>
        /// <param name="row">Row number</param>
        public RapidEditorInitData(string taskName, string moduleName,
            int row)
        {
            // The constructor copies the three values straight into the fields; the setters can
            // overwrite any of them later.
            _taskName = taskName;
            _moduleName = moduleName;
            _row = row;
        }
        #endregion
    }
}
