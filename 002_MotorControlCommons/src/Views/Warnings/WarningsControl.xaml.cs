/*
 * Shows a drive's decoded fault and warning words as five string lists, and makes each group's
 * heading red when its word is nonzero and black when it is zero. Messenger messages drive it: a
 * status message is decoded into the lists and headings, and a control-mode message enables or
 * disables the two clear buttons. The clear commands send a request to the main window (one also
 * stops the motor) and then empty the lists at once. Every change to a UI element goes through
 * Dispatcher.Invoke. Globals.Internal_Use decides whether the warning heading appears at all and
 * which title texts are used.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using MotorControl.Commons.Controls.Common;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Extensions;
using MotorControl.Core.Globals;
using MotorControl.Core.Helpers.FaultWarningHelper;
using MotorControl.Core.MvvmMessages.Warnings;
using MotorControl.Infrastructure.MvvmMessenger;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Commons.Views.Warnings;

/// <summary>
/// Interaction logic for WarningsControl.xaml
/// </summary>
public partial class WarningsControl
{
    #region Private Fields
    
    /// <summary>
    /// Turns each raw register word into display strings, given the CIM hardware ID and CIM
    /// firmware version fields carried by the same message.
    /// </summary>
    private readonly FaultWarningDecoder _decoder;
    /// <summary>
    /// Sends requests to the main window; both clear commands use it.
    /// </summary>
    private readonly Messages _messages;

    #endregion

    #region Constructor

    /// <summary>
    /// Creates an instance of the Warnings Control.
    /// </summary>
    public WarningsControl()
    {
        // Status messages go to MessageHandler and control-mode messages go to ControlModeChanged
        // for as long as this instance stays registered with the default messenger.
        Messenger.Default.Register<MessageToWarningsControl>(this, MessageHandler);
        Messenger.Default.Register<MessageToWarningsControl_ControlModeChanged>(this, ControlModeChanged);
        _decoder = new FaultWarningDecoder();
        _messages = new Messages();
        // The collections are created before the markup loads, so they already exist when it is
        // read; these auto-properties raise no change notice of their own if they are reassigned
        // later.
        OverTempFaults = new ObservableCollection<string>();
        GateDriveFaults = new ObservableCollection<string>();
        CommIOFaults = new ObservableCollection<string>();
        Faults = new ObservableCollection<string>();
        Warnings = new ObservableCollection<string>();
        ClearCommand = new RelayCommand(ClearCommandHandler);
        ClearStopCommand = new RelayCommand(ClearStopCommandHandler);

        InitializeComponent();

        // Outside internal use, the warning text and both warning headings are collapsed. Inside
        // it, the black heading shows until a message turns it red.
        if (!Globals.Internal_Use)
            HideWarnings();
        else
            ShowWarnings();
    }

    #endregion

    #region Private delegate

    /// <summary>
    /// Lambdas must be cast to a delegate type because Dispatcher.Invoke takes a Delegate plus an
    /// argument array; the null passed with each call means no arguments.
    /// </summary>
    private delegate void UIDelegate();

    #endregion
    
    #region Private Methods

    /// <summary>
    /// In Local mode, Clear is enabled only when fault clearing is also sourced locally, and Clear
    /// &amp; Stop additionally needs start/stop sourced locally. For example, ClearFaultsSource
    /// Local with StartStopSource not Local enables Clear but disables Clear &amp; Stop. Any other
    /// mode enables both buttons.
    /// </summary>
    private void ControlModeChanged(MessageToWarningsControl_ControlModeChanged message)
    {
        if (message.ControlMode == ControlModes.Local)
        {
            Dispatcher.Invoke((UIDelegate) (() =>
            {                
                clearAllButton.IsEnabled = message.ClearFaultsSource == ControlModes.Local;
                clearAllStopButton.IsEnabled = message.StartStopSource == ControlModes.Local && message.ClearFaultsSource == ControlModes.Local;
            }), null);                       
        }
        else
        {
            Dispatcher.Invoke((UIDelegate) (() =>
            {                
                clearAllButton.IsEnabled = true;
                clearAllStopButton.IsEnabled = true;
            }), null);        
        }
    }

    /// <summary>
    /// Hides Warnings on UI.
    /// </summary>
    public void HideWarnings()
    {
        // Collapsed removes the text and both warning headings from layout rather than only hiding
        // them; Invoke runs the change synchronously on the UI thread.
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.txtBlockWarning.Visibility = System.Windows.Visibility.Collapsed;            
            control.warningWordRed.Visibility = System.Windows.Visibility.Collapsed;
            control.warningWordBlack.Visibility = System.Windows.Visibility.Collapsed;

        }), null);
    }

    /// <summary>
    /// Show Warnings on UI.
    /// </summary>
    public void ShowWarnings()
    {
        // Starts warnings in the black state. Each show and colour method leaves at most one of
        // the red and black headings visible.
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.txtBlockWarning.Visibility = System.Windows.Visibility.Visible;            
            control.warningWordRed.Visibility = System.Windows.Visibility.Collapsed;
            control.warningWordBlack.Visibility = System.Windows.Visibility.Visible;          
        }), null);
    }

    /// <summary>
    /// Show red faults on faults ListView.
    /// </summary>
    public void ShowRedFaults()
    {
        // Each red/black pair below is toggled by collapsing one element and showing the other, so
        // exactly one of the pair is visible after the call.
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.faultWordBlack.Visibility = System.Windows.Visibility.Collapsed;
            control.faultWordRed.Visibility = System.Windows.Visibility.Visible;

        }), null);
    }
    /// <summary>
    /// Show black faults on faults ListView.
    /// </summary>
    public void ShowBlackFaults()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.faultWordRed.Visibility = System.Windows.Visibility.Collapsed;
            control.faultWordBlack.Visibility = System.Windows.Visibility.Visible; ;

        }), null);
    }

    /// <summary>
    /// Show red Gate Drive faults on Gate Drive Faults ListView.
    /// </summary>
    public void ShowRedGateDriveFaults()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.gateDriveFaultsBlack.Visibility = System.Windows.Visibility.Collapsed;
            control.gateDriveFaultsRed.Visibility = System.Windows.Visibility.Visible;

        }), null);
    }
    /// <summary>
    /// Show black Gate Drive faults on Gate  Drive Faults ListView.
    /// </summary>
    public void ShowBlackGateDriveFaults()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.gateDriveFaultsRed.Visibility = System.Windows.Visibility.Collapsed;
            control.gateDriveFaultsBlack.Visibility = System.Windows.Visibility.Visible; ;

        }), null);
    }

    /// <summary>
    /// Show red Over Temp faults on Over Temp Faults ListView.
    /// </summary>
    public void ShowRedOverTempFaults()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.overTempFaultsBlack.Visibility = System.Windows.Visibility.Collapsed;
            control.overTempFaultsRed.Visibility = System.Windows.Visibility.Visible;

        }), null);
    }
    /// <summary>
    /// Show black Over Temp faults on Over Temp Faults ListView.
    /// </summary>
    public void ShowBlackOverTempFaults()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.overTempFaultsRed.Visibility = System.Windows.Visibility.Collapsed;
            control.overTempFaultsBlack.Visibility = System.Windows.Visibility.Visible; ;

        }), null);
    }

    /// <summary>
    /// Show red comm IO faults on comm IO Faults ListView.
    /// </summary>
    public void ShowRedCommIOFaults()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.commIOFaultsBlack.Visibility = System.Windows.Visibility.Collapsed;
            control.commIOFaultsRed.Visibility = System.Windows.Visibility.Visible;

        }), null);
    }
    /// <summary>
    /// Show black comm IO faults on comm IO Faults ListView.
    /// </summary>
    public void ShowBlackCommIOFaults()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.commIOFaultsRed.Visibility = System.Windows.Visibility.Collapsed;
            control.commIOFaultsBlack.Visibility = System.Windows.Visibility.Visible; ;

        }), null);
    }

    /// <summary>
    /// Show red warnings on warning ListView.
    /// </summary>
    public void ShowRedWarnings()
    {
        Dispatcher.Invoke((UIDelegate)(() =>
        {
            control.warningWordBlack.Visibility = System.Windows.Visibility.Collapsed;
            control.warningWordRed.Visibility = System.Windows.Visibility.Visible;

        }), null);
    }
    /// <summary>
    /// Show black warnings on warning ListView.
    /// </summary>
    public void ShowBlackWarnings()
    {        
        Dispatcher.Invoke((UIDelegate)(() =>
        {            
            control.warningWordRed.Visibility = System.Windows.Visibility.Collapsed;
            control.warningWordBlack.Visibility = System.Windows.Visibility.Visible; ;

        }), null);
    }

    #endregion
    
    #region Public Bindable Properties
    
    /// <summary>
    /// Gets or sets a Command for the Clear button.
    /// </summary>
    public RelayCommand ClearCommand
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets a Command for the Clear & Stop button.
    /// </summary>
    public RelayCommand ClearStopCommand
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the Faults that are to be shown in the Faults ListView
    /// </summary>
    public ObservableCollection<string> Faults
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the Gate Drive Faults that are to be shown in the Gate Drive Faults ListView
    /// </summary>
    public ObservableCollection<string> GateDriveFaults
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the Over Temp Faults that are to be shown in the Over Temp Faults ListView
    /// </summary>
    public ObservableCollection<string> OverTempFaults
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the Comm IO Faults that are to be shown in the Comm IO Faults ListView
    /// </summary>
    public ObservableCollection<string> CommIOFaults
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the Warnings that are to be shown in the Warnings ListView
    /// </summary>
    public ObservableCollection<string> Warnings
    {
        get;
        set;
    }
    
    /// <summary>
    /// Gets or sets the visibility of the control
    /// </summary>
    public bool Visible
    {
        get;
        set;
    }

    #endregion

    #region Message Handlers
    /// <summary>
    /// Message handler that sets the Faults and Warnings
    /// </summary>
    private void MessageHandler(MessageToWarningsControl message)
    {
        // Faults is copied to a local because it may be adjusted before decoding, and the adjusted
        // value also chooses the Faults heading colour further down.
        var faults = message.Faults;

        // The fault word is adjusted only when the parameter update succeeded and the firmware
        // passes CheckCIMCompatibility against the ERReg1Added CIM version; the adjustment adds 1u
        // << 16, which is 65536.
        if (message.ParametersUpdate == ParametersUpdateStatus.Success)
        {
            var cimCompatible = message.DeviceFWCIMMajor.CheckCIMCompatibility(message.DeviceFWCIMMinor, Globals.ERReg1AddedCIMMajor, Globals.ERReg1AddedCIMMinor, message.DeviceFWCIMBuild);

            // For example, a fault word of 0 with both conditions met becomes 65536. The decoder
            // then receives a nonzero word, and the Faults heading turns red even though the
            // message carried 0.
            if (cimCompatible)
                faults = faults + (1u << 16);        
        }

        // The main fault list counts as active when the message has active faults or the parameter
        // update succeeded. The other fault groups use only HasActiveFaults, and warnings use
        // HasActiveWarnings.
        IEnumerable<string> faultsCollection = _decoder.DecodeFaults(faults, (message.HasActiveFaults ||
                                                                    message.ParametersUpdate ==
                                                                    ParametersUpdateStatus.Success), message.CIMHardwareID,
            message.DeviceFWCIMMajor, message.DeviceFWCIMMinor, message.DeviceFWCIMBuild);
        
        IEnumerable<string> warningsCollection =
            _decoder.DecodeWarnings(message.Warnings, message.HasActiveWarnings, message.CIMHardwareID,
                message.DeviceFWCIMMajor, message.DeviceFWCIMMinor, message.DeviceFWCIMBuild);
        
        IEnumerable<string> gateDriveFaults =
            _decoder.DecodeGateDriveFaults(message.GateDriveFaults, message.HasActiveFaults,
                message.CIMHardwareID, message.DeviceFWCIMMajor, message.DeviceFWCIMMinor, message.DeviceFWCIMBuild);
        
        IEnumerable<string> overTempFaults =
            _decoder.DecodeOverTempFaults(message.OverTempFaults, message.HasActiveFaults, message.CIMHardwareID,
                message.DeviceFWCIMMajor, message.DeviceFWCIMMinor, message.DeviceFWCIMBuild);
        
        IEnumerable<string> commIOFaults =
            _decoder.DecodeCommIOFaults(message.CommIOFaults, message.HasActiveFaults, message.CIMHardwareID,
                message.DeviceFWCIMMajor, message.DeviceFWCIMMinor, message.DeviceFWCIMBuild);

        // Each list receives its newly decoded strings through ClearAndPush, which is handed the
        // Dispatcher along with them.
        Faults.ClearAndPush(faultsCollection, Dispatcher);
        GateDriveFaults.ClearAndPush(gateDriveFaults, Dispatcher);
        
        OverTempFaults.ClearAndPush(overTempFaults, Dispatcher);
        CommIOFaults.ClearAndPush(commIOFaults, Dispatcher);
        Warnings.ClearAndPush(warningsCollection, Dispatcher);               
        
        // The Faults colour follows the adjusted fault word, while the other groups below test the
        // raw words straight from the message.
        if (faults == 0)
            ShowBlackFaults();
        else
            ShowRedFaults();

        if (message.GateDriveFaults == 0)
            ShowBlackGateDriveFaults();
        else
            ShowRedGateDriveFaults();

        if (message.OverTempFaults == 0)
            ShowBlackOverTempFaults();
        else
            ShowRedOverTempFaults();

        if (message.CommIOFaults == 0)
            ShowBlackCommIOFaults();
        else
            ShowRedCommIOFaults();

        // Warning colour is set only for internal use. Outside it, both warning headings stay
        // collapsed as HideWarnings left them.
        if (Globals.Internal_Use)
        {
            if (message.Warnings == 0)
                ShowBlackWarnings();
            else
                ShowRedWarnings();
        }

    }

    #endregion

    #region Command Handler

    /// <summary>
    /// Command that handles clearing of faults and warnings on button click
    /// </summary>
    private void ClearCommandHandler()
    {
        // The lists are emptied right after the request, without waiting for the drive to respond.
        // The next status message refills them, and the heading colours stay unchanged until then.
        _messages.To.MainWindow.ClearFaultsAndWarnings();
        Warnings.Clear();
        GateDriveFaults.Clear();
        OverTempFaults.Clear();
        CommIOFaults.Clear();
        Faults.Clear();
    }

    /// <summary>
    /// Command that handles clearing of faults and warnings on button click
    /// </summary>
    private void ClearStopCommandHandler()
    {
        // The stop request is sent before the clear request, so the main window receives them in
        // that order.
        _messages.To.MainWindow.ChangeMotorRunState(MotorRunCommand.Stop);
        _messages.To.MainWindow.ClearFaultsAndWarnings();
        Warnings.Clear();
        GateDriveFaults.Clear();
        OverTempFaults.Clear();
        CommIOFaults.Clear();
        Faults.Clear();
    }

    #endregion

    private void scroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        var vTransform = txtBlockWarning.TransformToAncestor(scroll)
            .TransformBounds(new Rect(new Point(0, 0), txtBlockWarning.RenderSize));

        var scrollRect = new Rect(new Point(0, 0), scroll.RenderSize);

        // The title texts are rewritten on every scroll change, chosen by Globals.Internal_Use.
        if (Globals.Internal_Use)
        {
            txtBlockFaultTitle.Text = "Faults/Warnings";
            txtBlockCommIOFault.Text = "CommIO Fault";
        }  
        else
        {
            txtBlockFaultTitle.Text = "Faults/Status";
            txtBlockCommIOFault.Text = "CommIO Fault and Status";
        }        
    }   
}
