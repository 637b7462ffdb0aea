namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Control whose value is chosen from a collection of state objects.
    /// </summary>
    internal interface IStatesSupport
    {
        /// <summary>
        /// Gets the states associated with this control.
        /// </summary>
        StateObjectsCollection States { get;}
        
        /// <summary>
        /// Gets or sets the state object indicating undefined.
        /// </summary>
        StateObject UndefinedState { get; set;}

        /// <summary>
        /// Gets and sets the selected state.
        /// </summary>
        int SelectedStateIndex { get;set;}
    
        /// <summary>
        /// Gets or sets the state value.
        /// </summary>
        object SelectedStateValue { get;set;}
    
        /// <summary>
        /// Gets or sets if multiple states are allowed.
        /// </summary>
        bool AllowMultipleStates { get;set;}
    }
}
