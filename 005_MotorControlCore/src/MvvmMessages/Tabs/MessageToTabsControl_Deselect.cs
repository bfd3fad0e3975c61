namespace MotorControl.Core.MvvmMessages.Tabs
{
    /// <summary>
    /// Message to the TabsControl to uncheck all tabs control
    /// </summary>
    public class MessageToTabsControl_Deselect
    {
    }
}
