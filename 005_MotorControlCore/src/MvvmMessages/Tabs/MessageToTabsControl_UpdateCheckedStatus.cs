namespace MotorControl.Core.MvvmMessages.Tabs
{
    /// <summary>
    /// Message to the TabsControl to update Checked Status
    /// </summary>
    public class MessageToTabsControl_UpdateCheckedStatus
    {
        /// <summary>
        /// Gets or sets the value indicating whether the UI is checked
        /// </summary>
        /// <value>true if UI is checked</value>
        public bool CheckedStatus { get; set; }
    }
}
