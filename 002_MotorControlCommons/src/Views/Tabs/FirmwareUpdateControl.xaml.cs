/*
 * Code-behind for the firmware update tab: it turns messages sent through the MVVM Light Messenger
 * into visibility, enabled-state and text changes on named controls, and sends user actions back
 * to the FirmwareUpdateViewModel held in the control's resources. The constructor registers one
 * handler per message type, then puts the tab into its hidden starting state. Each handler that
 * changes controls wraps the change in Dispatcher.Invoke, so a sender on a worker thread blocks
 * until the change has been applied on the UI thread. The view model is the shared state: the Show
 * methods read connection values from it, and the checkbox, log-folder and password events write
 * into it.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.MvvmMessages.Tabs;
using MotorControl.Commons.ViewModels.Tabs;
using Ookii.Dialogs.Wpf;
using MotorControl.Core.Globals;

#endregion

namespace MotorControl.Commons.Views.Tabs
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateControl.xaml
    /// </summary>
    public partial class FirmwareUpdateControl
    {
        #region Constructors

        /// <summary>
        /// Registers every handler with this instance as the recipient, then applies the starting
        /// state. The starting calls run on the thread that builds the control, which owns its
        /// Dispatcher, so their Invoke calls run inline.
        /// </summary>
        public FirmwareUpdateControl()
        {
            // InitializeComponent must come first. It creates the FirmwareUpdateViewModel resource
            // that the ViewModel property looks up, and the Loaded subscription on the next line
            // reads that property. Before this call the lookup finds nothing, and the subscription
            // would throw a NullReferenceException.
            InitializeComponent();

            // This binds the view to viewmodel when loaded complete. 
            Loaded += ViewModel.OnLoaded;

            //****************************************************************
            //message from VM to view
            //tools menu
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ApplyFWConnectionSettings>(
                this, ApplyFWConnectionSettings);
            // Multi-device variant of the settings message. It carries a unit identifier start and
            // stop instead of one identifier. Both apply handlers are method groups because they
            // need the message's fields.
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ApplyFWMultiConnectionSettings>(
                this, ApplyFWMultiConnectionSettings);
            //connect/disconnect
            Messenger.Default.Register<MessageToFirmwareUpdateControl_Disconnect>
            (this, x =>
            {
                // Unlike the show and hide handlers, this call is not wrapped in
                // Dispatcher.Invoke. It runs on whichever thread sent the message.
                ViewModel.Disconnect();
            }
            );
            //kernel
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideKernel>
            (this, x =>
            {
                // These lambdas ignore the message object; only its type selects the action. The
                // kernel row starts hidden and appears when a ShowKernel message arrives.
                HideKernel();
            }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowKernel>
            (this, x =>
            {
                ShowKernel();
            }
            );
            //FSF
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideFSF>
            (this, x =>
            {
                // Covers only the factory settings label and its button. The Compare FSF button in
                // the same row follows the GEN4 buttons messages instead.
                HideFSF();
            }
            );
            //INVinfo
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideINVInf>
            (this, x =>
            {
                // INV and CIM each have two selector buttons that share one file label: a plain
                // button in the first column and an Inf button in the second. Each Hide message
                // collapses the shared label along with its own button.
                HideINVInf();
            }
            );
            //CIM
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideCIMInf>
            (this, x =>
            {
                HideCIMInf();
            }
            );
            //INVinfo
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowINVInf>
            (this, x =>
            {
                // Showing the Inf button also shows the shared INVFile label again. A HideInv
                // message sent later collapses the label once more while INVButtonInf stays
                // visible, so whichever INV message comes last decides whether the label shows.
                ShowINVInf();
            }
            );
            //CIM
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowCIMInf>
            (this, x =>
            {
                ShowCIMInf();
            }
            );
            //FSF
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowFSF>
            (this, x =>
            {
                ShowFSF();
            }
            );
            //INV
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideInv>
            (this, x =>
            {
                // Plain INV pair: this collapses INVFile and INVButton and leaves INVButtonInf as
                // it was.
                HideINV();
            }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowInv>
            (this, x =>
            {
                ShowINV();
            }
            );
            //CIM
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideCIM>
            (this, x =>
            {
                HideCIM();
            }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowCIM>
            (this, x =>
            {
                ShowCIM();
            }
            );
            //show/hide checkbox
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideCheckBox>
            (this, x =>
            {
                // Hiding the Update Multiple Devices checkbox does not change its IsChecked state,
                // which ShowRTU still reads when it builds the unit identifier text.
                HideCheckBox();
            }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowCheckBox>
            (this, x =>
            {
                ShowCheckBox();
            }
            );
            //show/hide X button
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideX>
            (this, x =>
            {
                // The close button starts hidden. ShowVersions also hides it whenever
                // Globals.Motor_Config_Tool is set.
                HideX();
            }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowX>
            (this, x =>
            {
                ShowX();
            }
            );
            //show/hide TCP display
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideTCP>
            (this, x =>
            {
                // Hiding the TCP or RTU panel only collapses it. The texts inside keep their last
                // values until the matching Show call rewrites them from the view model.
                HideTCP();
            }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowTCP>
            (this, x =>
            {
                ShowTCP();
            }
            );
            //show/hide RTU display
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideRTU>
            (this, x =>
            {
                HideRTU();
            }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowRTU>
            (this, x =>
            {
                ShowRTU();
            }
            );
            // The two Log messages swap the Log checkbox with a 40-wide spacer. The starting-state
            // block sends neither, so both start visible, as the XAML declares them, until one of
            // these messages arrives.
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideLog>
            (this, x =>
            {
                HideLog();
            }
            );

            // Show hide Log
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowLog>
            (this, x =>
            {
                ShowLog();
            }
            );

            //RevertCheck
            Messenger.Default.Register<MessageToFirmwareUpdateControl_RevertCheck>
            (this, x =>
            {
                // Flips the multiple-devices checkbox when the view model reports it selected.
                // RevertCheck below shows the event chain this starts.
                RevertCheck();
            }
            );

            //versions
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideVersions>
            (this, x =>
            {
                HideVersions();
            }
            );
            // Registered as a method group because the handler needs the payload: current
            // versions, motor model and type, FSF revision, serial number and the Gen4Firmware
            // flag.
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowVersions>
            (
                this, ShowVersions
             );

            // New CIM Versions
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowNewCIMVersion>
            (this, x =>
            {
                // The new-version rows keep visibility and text apart. Show and Hide change only
                // visibility, and the Update messages change only text, so a value can be written
                // while the row is hidden and appear later on Show.
                ShowNewCIMVersion();
            }
            );
            // New INV Versions
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowNewINVVersion>
            (this, x =>
            {
                ShowNewINVVersion();
            }
            );
            // New CIM Versions
            Messenger.Default.Register<MessageToFirmwareUpdateControl_UpdateNewCIMVersion>
            (
                this, UpdateNewCIMVersion
             );
            // New INV Versions
            Messenger.Default.Register<MessageToFirmwareUpdateControl_UpdateNewINVVersion>
            (
                this, UpdateNewINVVersion
             );

            // New CIM Versions
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideNewCIMVersion>
            (this, x =>
            {
                HideNewCIMVersion();
            }
            );
            // New INV Versions
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideNewINVVersion>
            (this, x =>
            {
                HideNewINVVersion();
            }
            );

            //GEN4 buttons
            //hide new CIM and INV version, reset buttons and FSF compare
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideGEN4Buttons>
            (this, x =>
            {
                // Collapses the Reset CIM, Reset INV and Compare FSF buttons together with Program
                // Serial Number. The new-version rows have their own messages and are not changed
                // here.
                HideGEN4Buttons();
            }
            );
            //show new CIM and INV version, reset buttons and FSF compare
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowGEN4Buttons>
            (this, x =>
            {
                ShowGEN4Buttons();
            }
            );

            //hide/show configure connection section
            Messenger.Default.Register<MessageToFirmwareUpdateControl_HideConfigureConnection>
            (this, x =>
            {
                // Changes only the visibility of the Configure Connection button and the protocol
                // combo. The Enable and Disable pair below works differently: it locks or unlocks
                // almost every input on the tab.
                HideConfigureConnection();
            }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowConfigureConnection>
            (this,
                x =>
                {
                    ShowConfigureConnection();
                }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_EnableConfigureConnection>
            (this,
                x =>
                {
                    // EnableConfigureConnection sets Upload, Compare FSF and Program Serial Number
                    // to enabled whatever their earlier state. A sender that wants one of them to
                    // stay off must send that control's Disable message after this one.
                    EnableConfigureConnection();
                }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_DisableConfigureConnection>
            (this,
                x =>
                {
                    DisableConfigureConnection();
                }
            );

            //enable/disable Upload button
            Messenger.Default.Register<MessageToFirmwareUpdateControl_EnableUpload>
            (this,
                x =>
                {
                    // Upload, Compare FSF and serial programming each have their own enable and
                    // disable messages. These change only the enabled state and never the
                    // visibility.
                    EnableUpload();
                }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_DisableUpload>
            (this,
                x =>
                {
                    DisableUpload();
                }
            );

            //enable/disable FSF compare button
            Messenger.Default.Register<MessageToFirmwareUpdateControl_EnableFSFCompare>
            (this,
                x =>
                {
                    EnableFSFCompare();
                }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_DisableFSFCompare>
            (this, x =>
            {
                DisableFSFCompare();
            }
            );

            //enable/disable Serial Number Programming
            Messenger.Default.Register<MessageToFirmwareUpdateControl_EnableSerialNumberProgramming>
            (this,
                x =>
                {
                    EnableSerialNumberProgramming();
                }
            );
            Messenger.Default.Register<MessageToFirmwareUpdateControl_DisableSerialNumberProgramming>
            (this,
                x =>
                {
                    DisableSerialNumberProgramming();
                }
            );

            // start/stop
            Messenger.Default.Register<MessageToFirmwareUpdateControl_ShowStartStopSpeed>
            (
                this, x => { ShowStartStop(); }
             );

            #region Initialize

            // Starting state: no connection panel, no close button, no file rows, no GEN4 buttons,
            // no version or serial details and no start/stop, with Upload disabled and Configure
            // Connection shown. Later messages reveal sections once the connection and firmware
            // are known.
            HideTCP();
            HideRTU();
            HideX();
            ShowConfigureConnection();
            // Upload stays disabled until an EnableUpload or an EnableConfigureConnection message
            // arrives.
            DisableUpload();
            HideKernel();
            HideINV();
            HideCIM();
            HideFSF();
            HideINVInf();
            HideCIMInf();
            HideGEN4Buttons();
            HideCheckBox();
            // HideVersions also collapses the serial number grid and start/stop, so the tab starts
            // without serial programming fields.
            HideVersions();
            HideNewCIMVersion();
            HideNewINVVersion();
            HideStartStop();
            // The FSF password field stays hidden until ShowVersions chooses its visibility from
            // Globals.Internal_Use.
            HideFSFPassword();

            #endregion
        }

        #endregion

        /// <summary>
        /// Passes the single-device settings to the view model unchanged. ShowTCP and ShowRTU read
        /// the connection values back from the view model, not from this message, so they show
        /// whatever the view model holds when they run.
        /// </summary>
        private void ApplyFWConnectionSettings(MessageToFirmwareUpdateControl_ApplyFWConnectionSettings message)
        {
            ViewModel.ApplyFWConnectionSettings(message.Ip, message.ComPort, message.BaudRate, message.Parity,
                                              message.UnitIdentifier, message.StopBits);
        }

        /// <summary>
        /// The start and stop identifiers go to the view model. ShowRTU shows them as a range only
        /// while the multiple-devices checkbox is checked.
        /// </summary>
        private void ApplyFWMultiConnectionSettings(MessageToFirmwareUpdateControl_ApplyFWMultiConnectionSettings message)
        {
            ViewModel.ApplyFWMultiConnectionSettings(message.Ip, message.ComPort, message.BaudRate, message.Parity,
                                              message.UnitIdentifierStart, message.UnitIdentifierStop, message.StopBits);
        }

        #region ViewModel

        /// <summary>
        /// Returns the instance the XAML declares under the key ViewModel and uses as the Grid's
        /// DataContext, so code-behind calls and bindings act on the same object. The resource is
        /// looked up on every access.
        /// </summary>
        private FirmwareUpdateViewModel ViewModel => ((FirmwareUpdateViewModel)Resources["ViewModel"]);

        #endregion ViewModel

        #region Bind ScrollViewer to ListView (autoscroll listview to end)

        /// <summary>
        /// Keeps the log list scrolled to the end. ScrollChanged bubbles up from the ListView's
        /// inner ScrollViewer. A non-zero ExtentHeightChange means the content height changed, for
        /// example when log lines are added. A scroll by the user changes only the offset and is
        /// left alone. Math.Abs makes shrinking content, such as a cleared list, also jump to the
        /// bottom.
        /// </summary>
        private void ListView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Content height changed : scroll to the end
            if (e.OriginalSource is ScrollViewer scrollViewer &&
                Math.Abs(e.ExtentHeightChange) > 0.0)
            {
                scrollViewer.ScrollToBottom();
            }
        }

        #endregion

        /// <summary>
        /// Does nothing unless ViewModel.CheckBoxSelected is true; otherwise it flips the
        /// multiple-devices checkbox. Setting IsChecked raises Checked or Unchecked, which runs
        /// HandleChecked or HandleUnchecked, so ViewModel.UpdateCheckedStatus receives the new
        /// state as if the user had clicked. Example: the box is checked and CheckBoxSelected is
        /// true, so IsChecked becomes false and UpdateCheckedStatus(false) runs.
        /// </summary>
        public void RevertCheck()
        {

            if (ViewModel.CheckBoxSelected)
            {
                if (UpdateMultipleDevicesCheckBox.IsChecked.Value)
                {
                    Dispatcher.Invoke(new UIDelegate(delegate
                    {
                        UpdateMultipleDevicesCheckBox.IsChecked = false;
                    }));
                }
                else
                {
                    Dispatcher.Invoke(new UIDelegate(delegate
                    {
                        UpdateMultipleDevicesCheckBox.IsChecked = true;
                    }));
                }


            }
        }

        /// <summary>
        /// Collapsed, not Hidden, so the button gives up its space in the header's DockPanel.
        /// </summary>
        public void HideX()
        {
            // Dispatcher.Invoke runs the block synchronously on the UI thread and blocks the
            // caller until it finishes; when called on the UI thread it runs inline. Every show,
            // hide, enable and disable method below uses the same wrapping, so each can be called
            // from a message sent on any thread.
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     X.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        public void ShowX()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     X.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        public void HideTCP()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     TCP.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Copies the IP from the view model before making the panel visible, so the panel shows
        /// the value held at that moment. A later settings change appears only when ShowTCP runs
        /// again.
        /// </summary>
        public void ShowTCP()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     IPAddress.Text = ViewModel.IP.ToString();
                                                     TCP.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        public void HideRTU()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     RTU.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Rebuilds every RTU field from the view model each time the panel is shown and turns the
        /// view model's code strings into display text. All of this happens inside one dispatcher
        /// call.
        /// </summary>
        public void ShowRTU()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     Comport.Text = ViewModel.ComPort.ToString();
                                                     // GetValueOrDefault treats an indeterminate checkbox
                                                     // as unchecked. When checked, the label reads Unit
                                                     // IDs and the text is a range: a start of 1 and a
                                                     // stop of 5 give 1-5. When unchecked, only the start
                                                     // identifier is shown. The text reflects the
                                                     // checkbox at call time and does not refresh when
                                                     // the box is toggled later.
                                                     if (UpdateMultipleDevicesCheckBox.IsChecked.GetValueOrDefault())
                                                     {
                                                         UnitIdentifierLabel.Text = "       Unit IDs: ";
                                                         UnitIdentifier.Text = ViewModel.UnitIdentifierStart.ToString() + "-" +
                                                                               ViewModel.UnitIdentifierStop.ToString();
                                                     }

                                                     else
                                                     {
                                                         UnitIdentifierLabel.Text = "       Unit ID: ";
                                                         UnitIdentifier.Text = ViewModel.UnitIdentifierStart.ToString();
                                                     }

                                                     // BaudRate holds a code string that this switch maps
                                                     // to a display value: "3" shows 9600 and "8" shows
                                                     // 115200. Any string without its own case, such as
                                                     // "4" or null, falls to the default and shows 19200.
                                                     switch (ViewModel.BaudRate)
                                                     {
                                                         case "0":
                                                             BaudRate.Text = "1200";
                                                             break;
                                                         case "1":
                                                             BaudRate.Text = "2400";
                                                             break;
                                                         case "2":
                                                             BaudRate.Text = "4800";
                                                             break;
                                                         case "3":
                                                             BaudRate.Text = "9600";
                                                             break;
                                                         case "5":
                                                             BaudRate.Text = "38400";
                                                             break;
                                                         case "6":
                                                             BaudRate.Text = "57600";
                                                             break;
                                                         case "7":
                                                             BaudRate.Text = "76800";
                                                             break;
                                                         case "8":
                                                             BaudRate.Text = "115200";
                                                             break;
                                                         default:
                                                             BaudRate.Text = "19200";
                                                             break;
                                                     }

                                                     // Parity codes: "0" shows None and "2" shows Odd.
                                                     // Every other value, "1" included, shows Even.
                                                     switch (ViewModel.Parity)
                                                     {
                                                         case "0":
                                                             Parity.Text = "None";
                                                             break;
                                                         case "2":
                                                             Parity.Text = "Odd";
                                                             break;
                                                         default:
                                                             Parity.Text = "Even";
                                                             break;
                                                     }
                                                     // The panel is made visible only after all of its
                                                     // texts are set in this same dispatcher call.
                                                     RTU.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// The Log checkbox and the 40-wide StatusTextGap spacer take turns: showing one collapses
        /// the other, so the Status text is always preceded by one of them.
        /// </summary>
        public void ShowLog()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                             {
                                                 StatusTextGap.Visibility = System.Windows.Visibility.Collapsed;
                                                 LogCheckBox.Visibility = System.Windows.Visibility.Visible;
                                             }
                              )
                              );
        }

        /// <summary>
        /// Hiding the Log checkbox does not uncheck it and does not call SetLogState, so logging
        /// stays as it was.
        /// </summary>
        public void HideLog()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                             {
                                                 StatusTextGap.Visibility = System.Windows.Visibility.Visible;
                                                 LogCheckBox.Visibility = System.Windows.Visibility.Collapsed;
                                             }
                              )
                              );
        }

        /// <summary>
        /// Collapses the Select Folder button and centres the hint in the header. The hint text is
        /// set here and in ShowSingleFileButton, and nowhere else, so FWText stays empty until
        /// ShowVersions picks one of the two.
        /// </summary>
        public void HideSingleFileButton()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                             {
                                                 SingleFileButton.Visibility = System.Windows.Visibility.Collapsed;
                                                 FWText.Text =
                                                     "Individual Files may be left blank. Only those specified will be uploaded";
                                                 FWText.Visibility = Visibility.Visible;
                                                 FWText.HorizontalAlignment = HorizontalAlignment.Center;
                                             }
                              )
                              );
        }

        /// <summary>
        /// Shows Select Folder beside a left-aligned hint. The leading spaces are the only
        /// difference between this hint text and the one HideSingleFileButton sets.
        /// </summary>
        public void ShowSingleFileButton()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                             {
                                                 SingleFileButton.Visibility = System.Windows.Visibility.Visible;
                                                 FWText.Text =
                                                     "        Individual Files may be left blank. Only those specified will be uploaded";
                                                 FWText.HorizontalAlignment = HorizontalAlignment.Left;
                                                 FWText.Visibility = Visibility.Visible;
                                                 SingleFileButton.Visibility = System.Windows.Visibility.Visible;
                                             }
                              )
                              );
        }

        /// <summary>
        /// Collapses the current versions, the motor details and the serial number grid along with
        /// each of its children. The new-version rows and the FSF password field are not changed
        /// here; they follow their own messages and ShowVersions.
        /// </summary>
        public void HideVersions()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     CIMVersionLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     CIMVersion.Visibility = System.Windows.Visibility.Collapsed;
                                                     INVVersionLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     INVVersion.Visibility = System.Windows.Visibility.Collapsed;
                                                     MotorModelLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     MotorModel.Visibility = System.Windows.Visibility.Collapsed;
                                                     MotorTypeLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     MotorType.Visibility = System.Windows.Visibility.Collapsed;
                                                     FSFRevLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     FSFRev.Visibility = System.Windows.Visibility.Collapsed;
                                                     SerialNumberFields.Visibility = System.Windows.Visibility.Collapsed;
                                                     passwordLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     password.Visibility = System.Windows.Visibility.Collapsed;
                                                     ActiveSerialNumberLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     ActiveSerialNumber.Visibility = System.Windows.Visibility.Collapsed;
                                                     NewSerialNumberLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     NewSerialNumber.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
            // Called outside the block above because HideStartStop makes its own Dispatcher.Invoke
            // call.
            HideStartStop();
        }

        /// <summary>
        /// Fills in and shows the current CIM and INV versions in every case. It then uses the
        /// static Globals.Internal_Use and Globals.Motor_Config_Tool flags and the message's
        /// Gen4Firmware value to choose which other controls appear. Several separate dispatcher
        /// calls run in turn, and each blocks until it has been applied.
        /// </summary>
        public void ShowVersions(MessageToFirmwareUpdateControl_ShowVersions message)
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     CIMVersion.Text = message.CIMVersion;
                                                     INVVersion.Text = message.INVVersion;
                                                     CIMVersionLabel.Visibility = System.Windows.Visibility.Visible;
                                                     CIMVersion.Visibility = System.Windows.Visibility.Visible;
                                                     INVVersionLabel.Visibility = System.Windows.Visibility.Visible;
                                                     INVVersion.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
            // The FSF password field is shown when Internal_Use is false and hidden when it is
            // true.
            if (!Globals.Internal_Use)
            {
                ShowFSFPassword();
            }
            else
            {
                HideFSFPassword();
            }

            // Internal build outside the config tool: the folder button is hidden, and the motor
            // details and start/stop are shown. Example: Internal_Use true, Motor_Config_Tool
            // false and Gen4Firmware true give a hidden FSF password, a centred hint without
            // Select Folder, visible motor details and start/stop, and visible serial fields.
            if (Globals.Internal_Use && !Globals.Motor_Config_Tool)
            {
                HideSingleFileButton();
                Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     // The active serial number text is written even when
                                                     // the serial fields are collapsed below, so the
                                                     // value is already current if a later message shows
                                                     // them.
                                                     MotorModel.Text = message.MotorModel;
                                                     MotorType.Text = message.MotorType;
                                                     FSFRev.Text = message.FSFRev;
                                                     ActiveSerialNumber.Text = message.SerialNumber;
                                                     MotorModelLabel.Visibility = System.Windows.Visibility.Visible;
                                                     MotorModel.Visibility = System.Windows.Visibility.Visible;
                                                     MotorTypeLabel.Visibility = System.Windows.Visibility.Visible;
                                                     MotorType.Visibility = System.Windows.Visibility.Visible;
                                                     FSFRevLabel.Visibility = System.Windows.Visibility.Visible;
                                                     FSFRev.Visibility = System.Windows.Visibility.Visible;
                                                 }
                                  )
                );
                if (!Globals.Motor_Config_Tool)
                {
                    ShowStartStop();
                }

                // The serial programming fields follow Gen4Firmware: shown for GEN4 firmware and
                // collapsed otherwise, so a later message without GEN4 firmware hides them again.
                if (message.Gen4Firmware && !Globals.Motor_Config_Tool)
                {
                    Dispatcher.Invoke(new UIDelegate(delegate
                                                     {
                                                         SerialNumberFields.Visibility = System.Windows.Visibility.Visible;
                                                         passwordLabel.Visibility = System.Windows.Visibility.Visible;
                                                         password.Visibility = System.Windows.Visibility.Visible;
                                                         ActiveSerialNumberLabel.Visibility =
                                                             System.Windows.Visibility.Visible;
                                                         ActiveSerialNumber.Visibility = System.Windows.Visibility.Visible;
                                                         NewSerialNumberLabel.Visibility = System.Windows.Visibility.Visible;
                                                         NewSerialNumber.Visibility = System.Windows.Visibility.Visible;
                                                     }
                                      )
                    );
                }

                else
                {
                    Dispatcher.Invoke(new UIDelegate(delegate
                                                     {
                                                         SerialNumberFields.Visibility = System.Windows.Visibility.Collapsed;
                                                         passwordLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                         password.Visibility = System.Windows.Visibility.Collapsed;
                                                         ActiveSerialNumberLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                         ActiveSerialNumber.Visibility = System.Windows.Visibility.Collapsed;
                                                         NewSerialNumberLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                         NewSerialNumber.Visibility = System.Windows.Visibility.Collapsed;
                                                     }
                                      )
                    );
                }
            }
            else if (message.Gen4Firmware && !Globals.Motor_Config_Tool)
            {
                // Outside the internal branch, GEN4 firmware without the config tool shows Select
                // Folder. The motor details, start/stop and serial fields keep whatever visibility
                // they had. Example: Internal_Use false, Motor_Config_Tool false and Gen4Firmware
                // true give a visible FSF password field and Select Folder.
                ShowSingleFileButton();
            }
            else
            {
                // Every remaining case, the config tool or non-GEN4 firmware outside the internal
                // branch, gets the centred hint without Select Folder. Example: Internal_Use true
                // and Motor_Config_Tool true give a hidden FSF password, this branch, and a hidden
                // X button below.
                HideSingleFileButton();
            }

            // With the config tool the X button is hidden as well, after the branches above and
            // whatever the other flags are.
            if (Globals.Motor_Config_Tool)
            {
                HideX();
            }
        }

        public void HideNewCIMVersion()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     NewCIMVersionLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     NewCIMVersion.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Sets the text only. Visibility belongs to ShowNewCIMVersion and HideNewCIMVersion, so
        /// the update may arrive before or after the row is shown.
        /// </summary>
        public void UpdateNewCIMVersion(MessageToFirmwareUpdateControl_UpdateNewCIMVersion message)
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                             {
                                                 NewCIMVersion.Text =
                                                     message.NewCIMVersion;
                                             }
                              )
                              );
        }

        public void ShowNewCIMVersion()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     NewCIMVersionLabel.Visibility = System.Windows.Visibility.Visible;
                                                     NewCIMVersion.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        public void HideNewINVVersion()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     NewINVVersionLabel.Visibility = System.Windows.Visibility.Collapsed;
                                                     NewINVVersion.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Same split between text and visibility as the new CIM version row.
        /// </summary>
        public void UpdateNewINVVersion(MessageToFirmwareUpdateControl_UpdateNewINVVersion message)
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                             {
                                                 NewINVVersion.Text =
                                                     message.NewINVVersion;
                                             }
                              )
                              );
        }

        public void ShowNewINVVersion()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     NewINVVersionLabel.Visibility = System.Windows.Visibility.Visible;
                                                     NewINVVersion.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Changes visibility only. The enabled state of these buttons is set separately by their
        /// own enable and disable messages and by the Enable/Disable ConfigureConnection pair.
        /// </summary>
        public void HideGEN4Buttons()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     ResetCIMButtonInf.Visibility = System.Windows.Visibility.Collapsed;
                                                     ResetINVButtonInf.Visibility = System.Windows.Visibility.Collapsed;
                                                     FSFCompareButtonInf.Visibility = System.Windows.Visibility.Collapsed;
                                                     SerialNumberProgramming.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        public void ShowGEN4Buttons()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     ResetCIMButtonInf.Visibility = System.Windows.Visibility.Visible;
                                                     ResetINVButtonInf.Visibility = System.Windows.Visibility.Visible;
                                                     FSFCompareButtonInf.Visibility = System.Windows.Visibility.Visible;
                                                     SerialNumberProgramming.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Hides the button and the protocol combo and leaves their enabled state alone.
        /// </summary>
        public void HideConfigureConnection()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     ConfigureConnection.Visibility =
                                                         System.Windows.Visibility.Collapsed;
                                                     ConnectionProtocolSettings.Visibility =
                                                         System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        public void ShowConfigureConnection()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     ConfigureConnection.Visibility = System.Windows.Visibility.Visible;
                                                     ConnectionProtocolSettings.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Unlocks the file selectors, connection, upload, reset, compare, serial programming, log,
        /// close and motor controls, and shows the status texts. DisableConfigureConnection covers
        /// the same controls in reverse. Apart from the status texts, visibility is not changed, so
        /// hidden controls stay hidden but are enabled. The multiple-devices checkbox, the FSF
        /// password box and Select Folder are in neither list.
        /// </summary>
        public void EnableConfigureConnection()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     KernelFile.IsEnabled = true;
                                                     KernelFileButton.IsEnabled = true;
                                                     INVFile.IsEnabled = true;
                                                     INVButton.IsEnabled = true;
                                                     INVButtonInf.IsEnabled = true;
                                                     CIMFile.IsEnabled = true;
                                                     CIMButton.IsEnabled = true;
                                                     CIMButtonInf.IsEnabled = true;
                                                     FactorySettingsFile.IsEnabled = true;
                                                     FactorySettingsFileButton.IsEnabled = true;
                                                     KernelFile.IsEnabled = true;
                                                     KernelFileButton.IsEnabled = true;
                                                     KernelFile.IsEnabled = true;
                                                     KernelFileButton.IsEnabled = true;
                                                     StatusText.Visibility = System.Windows.Visibility.Visible;
                                                     ConnectionState.Visibility = System.Windows.Visibility.Visible;
                                                     ConfigureConnection.IsEnabled = true;
                                                     ConnectionProtocolSettings.IsEnabled = true;
                                                     ConnectCommand.IsEnabled = true;
                                                     // Upload is enabled here even after an earlier
                                                     // DisableUpload. Send DisableUpload after this
                                                     // message if the button must stay off.
                                                     UploadButton.IsEnabled = true;
                                                     ResetCIMButtonInf.IsEnabled = true;
                                                     ResetINVButtonInf.IsEnabled = true;
                                                     X.IsEnabled = true;
                                                     LogCheckBox.IsEnabled = true;
                                                     NewSerialNumber.IsEnabled = true;
                                                     password.IsEnabled = true;
                                                     SerialNumberProgramming.IsEnabled = true;
                                                     FSFCompareButtonInf.IsEnabled = true;
                                                     startStopButton.IsEnabled = true;
                                                     Speed.IsEnabled = true;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Locks the same controls that EnableConfigureConnection unlocks and collapses the Status
        /// and connection state texts. One enable message restores them all, including any that
        /// were disabled one by one before.
        /// </summary>
        public void DisableConfigureConnection()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     KernelFile.IsEnabled = false;
                                                     KernelFileButton.IsEnabled = false;
                                                     INVFile.IsEnabled = false;
                                                     INVButton.IsEnabled = false;
                                                     INVButtonInf.IsEnabled = false;
                                                     CIMFile.IsEnabled = false;
                                                     CIMButton.IsEnabled = false;
                                                     CIMButtonInf.IsEnabled = false;
                                                     FactorySettingsFile.IsEnabled = false;
                                                     FactorySettingsFileButton.IsEnabled = false;
                                                     StatusText.Visibility = System.Windows.Visibility.Collapsed;
                                                     ConnectionState.Visibility = System.Windows.Visibility.Collapsed;
                                                     ConfigureConnection.IsEnabled = false;
                                                     ConnectionProtocolSettings.IsEnabled = false;
                                                     ConnectCommand.IsEnabled = false;
                                                     UploadButton.IsEnabled = false;
                                                     ResetCIMButtonInf.IsEnabled = false;
                                                     ResetINVButtonInf.IsEnabled = false;
                                                     SerialNumberProgramming.IsEnabled = false;
                                                     FSFCompareButtonInf.IsEnabled = false;
                                                     X.IsEnabled = false;
                                                     LogCheckBox.IsEnabled = false;
                                                     NewSerialNumber.IsEnabled = false;
                                                     password.IsEnabled = false;
                                                     startStopButton.IsEnabled = false;
                                                     Speed.IsEnabled = false;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Changes only the enabled state; the Upload button stays visible either way.
        /// </summary>
        public void EnableUpload()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                UploadButton.IsEnabled = true;
            }
                              )
                              );
        }

        public void DisableUpload()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     UploadButton.IsEnabled = false;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Enables Compare FSF even while HideGEN4Buttons has it collapsed. The change shows once
        /// the button is made visible.
        /// </summary>
        public void EnableFSFCompare()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                FSFCompareButtonInf.IsEnabled = true;
            }
                              )
                              );
        }

        /// <summary>
        /// Changes only the enabled state of Program Serial Number. The visibility of this button
        /// follows the GEN4 buttons messages.
        /// </summary>
        public void DisableSerialNumberProgramming()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     SerialNumberProgramming.IsEnabled = false;
                                                 }
                              )
                              );
        }

        public void EnableSerialNumberProgramming()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                SerialNumberProgramming.IsEnabled = true;
            }
                              )
                              );
        }

        public void DisableFSFCompare()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     FSFCompareButtonInf.IsEnabled = false;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// The kernel label and its selector button are always shown and hidden together.
        /// </summary>
        public void ShowKernel()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     KernelFile.Visibility = System.Windows.Visibility.Visible;
                                                     KernelFileButton.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        public void HideKernel()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     KernelFile.Visibility = System.Windows.Visibility.Collapsed;
                                                     KernelFileButton.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Shows the FSF password label and box together. Whatever is typed reaches the view model
        /// through fsfPasswordBox_PasswordChanged.
        /// </summary>
        public void ShowFSFPassword()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                fsfPasswordLabel.Visibility = System.Windows.Visibility.Visible;
                fsfPassword.Visibility = System.Windows.Visibility.Visible;
            }
            )
            );
        }

        public void HideFSFPassword()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                fsfPasswordLabel.Visibility = System.Windows.Visibility.Collapsed;
                fsfPassword.Visibility = System.Windows.Visibility.Collapsed;
            }
            )
            );
        }

        /// <summary>
        /// Collapses the shared INVFile label together with the plain INV button. INVButtonInf in
        /// the next column keeps its visibility.
        /// </summary>
        public void HideINV()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     INVFile.Visibility = System.Windows.Visibility.Collapsed;
                                                     INVButton.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Collapses the shared label and the Inf button. After ShowINV and then HideINVInf,
        /// INVButton is visible with no file label beside it.
        /// </summary>
        public void HideINVInf()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     INVFile.Visibility = System.Windows.Visibility.Collapsed;
                                                     INVButtonInf.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                             )
                             );
        }

        /// <summary>
        /// Same pattern as INV: collapses the shared CIMFile label and the plain CIM button and
        /// leaves CIMButtonInf alone.
        /// </summary>
        public void HideCIM()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     CIMFile.Visibility = System.Windows.Visibility.Collapsed;
                                                     CIMButton.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Collapses the shared label and CIMButtonInf, so the label also disappears if CIMButton
        /// is still showing.
        /// </summary>
        public void HideCIMInf()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     CIMFile.Visibility = System.Windows.Visibility.Collapsed;
                                                     CIMButtonInf.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Either INV Show call makes the shared INVFile label visible again.
        /// </summary>
        public void ShowINV()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     INVFile.Visibility = System.Windows.Visibility.Visible;
                                                     INVButton.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        public void ShowINVInf()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     INVFile.Visibility = System.Windows.Visibility.Visible;
                                                     INVButtonInf.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        public void ShowCIM()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     CIMFile.Visibility = System.Windows.Visibility.Visible;
                                                     CIMButton.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        public void ShowCIMInf()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     CIMFile.Visibility = System.Windows.Visibility.Visible;
                                                     CIMButtonInf.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Compare FSF sits in the same row but is controlled by the GEN4 buttons messages instead.
        /// </summary>
        public void HideFSF()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     FactorySettingsFile.Visibility = System.Windows.Visibility.Collapsed;
                                                     FactorySettingsFileButton.Visibility =
                                                         System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        public void ShowFSF()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     FactorySettingsFile.Visibility = System.Windows.Visibility.Visible;
                                                     FactorySettingsFileButton.Visibility =
                                                         System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Hiding leaves IsChecked as it is, and ShowRTU and the change handlers keep using that
        /// value.
        /// </summary>
        public void HideCheckBox()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     UpdateMultipleDevicesCheckBox.Visibility =
                                                         System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        public void ShowCheckBox()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     UpdateMultipleDevicesCheckBox.Visibility =
                                                         System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// The start/stop button and the Speed input are toggled as a pair. This runs from the
        /// starting state and from HideVersions.
        /// </summary>
        public void HideStartStop()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     startStopButton.Visibility =
                                                         System.Windows.Visibility.Collapsed;
                                                     Speed.Visibility = System.Windows.Visibility.Collapsed;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Called by ShowVersions for internal builds outside the config tool, and by the
        /// ShowStartStopSpeed message.
        /// </summary>
        public void ShowStartStop()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                                                 {
                                                     startStopButton.Visibility = System.Windows.Visibility.Visible;
                                                     Speed.Visibility = System.Windows.Visibility.Visible;
                                                 }
                              )
                              );
        }

        /// <summary>
        /// Parameterless void delegate that gives each anonymous block a concrete delegate type,
        /// which the Delegate parameter of Dispatcher.Invoke requires.
        /// </summary>
        private delegate void UIDelegate();

        /// <summary>
        /// Opens the folder picker through GetFolderPath.
        /// </summary>
        public void SingleFileButtonCommand(object sender, RoutedEventArgs e)
        {
            GetFolderPath();
        }

        /// <summary>
        /// Runs on user clicks and also when RevertCheck sets IsChecked in code, so the view
        /// model's checked status tracks the checkbox in both cases.
        /// </summary>
        public void HandleChecked(object sender, RoutedEventArgs e)
        {

            ViewModel.UpdateCheckedStatus(true);
        }

        public void HandleUnchecked(object sender, RoutedEventArgs e)
        {
            ViewModel.UpdateCheckedStatus(false);
        }

        /// <summary>
        /// Checking Log opens a folder picker. The chosen folder is given to the view model before
        /// logging is switched on.
        /// </summary>
        public void HandleLogChecked(object sender, RoutedEventArgs e)
        {
            string output = GetFolderPath();
            // Cancelled dialog: logging is turned off and the box is unchecked again. Unchecking
            // raises Unchecked, so HandleLogUnchecked calls SetLogState(false) a second time.
            if(output == null)
            {
					ViewModel.SetLogState(false);
                    Dispatcher.Invoke(new UIDelegate(delegate
                    {
                        LogCheckBox.IsChecked = (false);
                        return;
                    }
            )
            );

            }
            else
            {
                // The path is set first and the state second, so logging is turned on with the new
                // folder already in place.
                ViewModel.setLogPath(output);
                ViewModel.SetLogState(true);
            }
        }

        public void HandleLogUnchecked(object sender, RoutedEventArgs e)
        {
                ViewModel.SetLogState(false);
        }

        /// <summary>
        /// Shows the modal Ookii folder browser and blocks until it closes. Returns the selected
        /// path, or null when ShowDialog returns false or null.
        /// </summary>
        private string GetFolderPath()
        {
            var folderBrowserDialog = new VistaFolderBrowserDialog();
            if(folderBrowserDialog.ShowDialog().GetValueOrDefault())
            {
                return folderBrowserDialog.SelectedPath;
            }
            return null;
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so every change
        /// is copied into the view model here.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModel.Password = password.Password;
        }

        /// <summary>
        /// Same copy for the FSF password box, into ViewModel.fsfPassword.
        /// </summary>
        private void fsfPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModel.fsfPassword = fsfPassword.Password;
        }
    }
}
