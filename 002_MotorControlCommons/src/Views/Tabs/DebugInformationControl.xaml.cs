/*
 * Forwards each debug message's Modbus map to the view model. For internal use, it shows the FSF
 * revision and the hardware ID fields only when the device firmware's CIM version passes the
 * matching compatibility check; outside internal use, both groups are hidden on every message.
 * Visibility changes run synchronously on the UI thread through Dispatcher.Invoke and use Hidden,
 * which keeps the fields' layout space.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Globals;
using MotorControl.Core.MvvmMessages;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Commons.Views.Tabs;

/// <summary>
/// Interaction logic for DebugInformationControl.xaml
/// </summary>
public partial class DebugInformationControl
{
    /// <summary>
    /// Lambdas are cast to this delegate type for Dispatcher.Invoke; the null passed alongside
    /// means no arguments.
    /// </summary>
    private delegate void UIDelegate();
    
    /// <summary>
    /// Creates an instance of the DebugInformation Control.
    /// </summary>
    public DebugInformationControl()
    {
        InitializeComponent();

        // Registration comes after InitializeComponent, so the resources and named elements used
        // by the handler already exist.
        Messenger.Default.Register<MessageToDebugInformationControl>(this, MessageHandler);
    }

    /// <summary>
    /// Updates the debug information and the visibility of the FSF Revision and Hardware IDs.
    /// </summary>
    private void MessageHandler(MessageToDebugInformationControl message)
    {
        // The view model is updated before the visibility checks, so the data changes even while
        // the fields are hidden.
        ViewModel.UpdateData(message.ModBus);
        if (Globals.Internal_Use)
        {
            // The FSF revision depends on the Interlock-added CIM version. Its current visibility
            // is tested first, so the UI is touched only when the state has to change.
            if (message.ModBus.DeviceFWVersionCimMajor.CheckCIMCompatibility(message.ModBus
                    .DeviceFWVersionCimMinor, Globals.InterlockAddedCIMMajor, Globals.InterlockAddedCIMMinor,
                    message.ModBus.DeviceFWVersionCimBuild))
            {             
                if (fsfRevision.Visibility == System.Windows.Visibility.Hidden)
                {                    
                    ShowFSFRevision(); 
                }
            }
            else
            {              
                if (fsfRevision.Visibility == System.Windows.Visibility.Visible)
                {                   
                    HideFSFRevision();                  
                }
            }

            // The hardware IDs use a separate check against the Gen4 CIM version. HardwareIDCIM
            // stands in for all six elements because Show and Hide always set them together.
            if (message.ModBus.DeviceFWVersionCimMajor.CheckCIMCompatibility(message.ModBus
                    .DeviceFWVersionCimMinor, Globals.Gen4CIMMajor, Globals.Gen4CIMMinor,
                message.ModBus
                    .DeviceFWVersionCimBuild))
            {
                if (HardwareIDCIM.Visibility == System.Windows.Visibility.Hidden)
                    ShowHardwareIDs();
            }
            else
            {
                if (HardwareIDCIM.Visibility == System.Windows.Visibility.Visible)
                    HideHardwareIDs();
            }
        }
        else
        {
            // Outside internal use, both groups are hidden on every message without testing their
            // current visibility.
            HideFSFRevision();
            HideHardwareIDs();
        }
    }

    /// <summary>
    /// The view model is looked up on every use. If the resource is missing or of another type, the
    /// `as` cast yields null and the UpdateData call cannot run.
    /// </summary>
    private DebugInformationViewModel ViewModel => Resources["ViewModel"] as DebugInformationViewModel;

    /// <summary>
    /// Hides the FSF Revision from the user.
    /// </summary>
    public void HideFSFRevision()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            fsfRevision.Visibility = System.Windows.Visibility.Hidden;
            fsfRevisionLabel.Visibility = System.Windows.Visibility.Hidden;
        }), null);
    }

    /// <summary>
    /// Shows the FSF Revision to user.
    /// </summary>
    public void ShowFSFRevision()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            fsfRevision.Visibility = System.Windows.Visibility.Visible;
            fsfRevisionLabel.Visibility = System.Windows.Visibility.Visible;
        }), null);
    }

    /// <summary>
    /// Hides the Hardware IDs of CIM, INV and VFD U from the user.
    /// </summary>
    public void HideHardwareIDs()
    {
        // Hidden is used rather than Collapsed, so the labels and values keep their space in the
        // layout.
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            HardwareIDCIMLabel.Visibility = System.Windows.Visibility.Hidden;
            HardwareIDCIM.Visibility = System.Windows.Visibility.Hidden;
            HardwareIDINVLabel.Visibility = System.Windows.Visibility.Hidden;
            HardwareIDINV.Visibility = System.Windows.Visibility.Hidden;
            HardwareIDVFDLabel.Visibility = System.Windows.Visibility.Hidden;
            HardwareIDVFD.Visibility = System.Windows.Visibility.Hidden;
        }), null);
    }

    /// <summary>
    /// Shows the Hardware IDs of CIM, INV and VFD U to the user.
    /// </summary>
    public void ShowHardwareIDs()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            HardwareIDCIMLabel.Visibility = System.Windows.Visibility.Visible;
            HardwareIDCIM.Visibility = System.Windows.Visibility.Visible;
            HardwareIDINVLabel.Visibility = System.Windows.Visibility.Visible;
            HardwareIDINV.Visibility = System.Windows.Visibility.Visible;
            HardwareIDVFDLabel.Visibility = System.Windows.Visibility.Visible;
            HardwareIDVFD.Visibility = System.Windows.Visibility.Visible;
        }), null);
    }
}
