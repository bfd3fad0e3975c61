/*
 * Turns each readback message into a visible set of temperature rows and then hands the same data
 * to the view model for display. Every message of this type sent through the default MVVM Light
 * messenger reaches MessageHandler on the sender's thread. MessageHandler picks a Show or Hide
 * method for each of the fourteen rows. Each of those methods marshals onto the UI thread and
 * changes three elements declared in the XAML: the grid row height, the value TextBlock and the
 * label TextBlock. The view model is the single instance declared in the control's resources, and
 * FillTemperatureOutput is called only after the visibility pass has finished.
 */
using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Core.Globals;
using MotorControl.Core.MvvmMessages;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs
{
    /// <summary>
    /// Describes a control that shows all the temperature readbacks.
    /// </summary>
    public partial class TemperatureReadbacksControl : UserControl
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="TemperatureReadbacksControl"/> class.
        /// </summary>
        public TemperatureReadbacksControl()
        {
            // InitializeComponent has to run before the messenger registration below, because it
            // assigns the named rows and TextBlocks that every Show and Hide method uses.
            InitializeComponent();
            // The control itself is the recipient, so each sent message calls MessageHandler
            // synchronously on whatever thread sent it; that is why every visibility change goes
            // through the Dispatcher.
            Messenger.Default.Register<MessageToTemperatureReadbacksControl>(this, MessageHandler);
        }

        /// <summary>
        /// Gets the view model for <see cref="TemperatureReadbacksControl"/>.
        /// </summary>
        /// <value>Returns the view model for <see cref="TemperatureReadbacksControl"/>.</value>
        private TemperatureReadbacksViewModel ViewModel
        {
            // The view model is not injected; it comes from the resources of this control.
            get
            {
                // The key must match the x:Key in the XAML, and the cast with as gives null if the
                // resource has another type. Because the resource is shared, every call returns
                // the same instance that was created when the XAML loaded.
                return Resources["ViewModel"] as TemperatureReadbacksViewModel;
            }
        }

        /// <summary>
        /// Handles messages
        /// </summary>
        /// <param name="message">Message to be handled</param>
        private void MessageHandler(MessageToTemperatureReadbacksControl message)
        {
            // With a null ModBus, no row changes and each row keeps its last state; at start-up
            // that is all fourteen rows visible at star height. FillTemperatureOutput is still
            // called below, with null.
            if (message.ModBus != null)
            {
                // This selects a fixed layout that ignores the labels. For example, a hardware ID
                // of 0, or a firmware major version of 2, goes to ShowExternalTemp. Only a nonzero
                // hardware ID together with a major version of 3 or more reaches the label-driven
                // rules.
                if (message.ModBus.HardwareIDCIM == Globals.GEN2CIMHardwareID
                             || message.ModBus.DeviceFWVersionCimMajor < 3)
                {
                    ShowExternalTemp();
                }
                else
                {
                    // A label of 0 always hides its row. For row 1, label 1 shows only when
                    // UseRTDTempSensor is exactly 1. For example, label 1 with RTD 0 is hidden,
                    // label 1 with RTD 1 is shown, and label 2 with RTD 0 is shown.
                    if (message.ModBus.TemperatureLabel1 == 0)
                    {
                        HideTemp1();
                    }
                    else if (message.ModBus.TemperatureLabel1 == 1 && message.ModBus.UseRTDTempSensor != 1)
                    {
                        HideTemp1();
                    }
                    else
                    {
                        ShowTemp1();
                    }

                    // Row 2 ignores its label value apart from 0 and hides whenever
                    // UseRTDTempSensor is 1. With label 1 on both rows and RTD 1, row 1 is shown
                    // while row 2 is hidden, so the two rows swap with the RTD setting.
                    if (message.ModBus.TemperatureLabel2 == 0)
                    {
                        HideTemp2();
                    }
                    else if (message.ModBus.UseRTDTempSensor == 1)
                    {
                        HideTemp2();
                    }
                    else
                    {
                        ShowTemp2();
                    }

                    // Rows 3, 5, 6 and 8 to 14 follow only the simple rule: hidden for label 0,
                    // shown for any other value.
                    if (message.ModBus.TemperatureLabel3 == 0)
                    {
                        HideTemp3();
                    }
                    else
                    {
                        ShowTemp3();
                    }

                    // Row 4 compares UseRTDTempSensor against 0, not 1 as row 1 does. So with
                    // label 3 and RTD 2, row 4 is hidden. Row 1 with label 1 is hidden under that
                    // same RTD 2, because 2 is not 1.
                    if (message.ModBus.TemperatureLabel4 == 0)
                    {
                        HideTemp4();
                    }
                    else if (message.ModBus.TemperatureLabel4 == 3 && message.ModBus.UseRTDTempSensor != 0)
                    {
                        HideTemp4();
                    }
                    else
                    {
                        ShowTemp4();
                    }

                    // Row 5 has no RTD dependency, unlike rows 4 and 7 around it.
                    if (message.ModBus.TemperatureLabel5 == 0)
                    {
                        HideTemp5();
                    }
                    else
                    {
                        ShowTemp5();
                    }

                    if (message.ModBus.TemperatureLabel6 == 0)
                    {
                        HideTemp6();
                    }
                    else
                    {
                        ShowTemp6();
                    }

                    // Row 7 uses the same rule as row 4, but it is triggered by label value 4
                    // instead of 3. For example, label 4 with RTD 1 is hidden, and label 4 with
                    // RTD 0 is shown.
                    if (message.ModBus.TemperatureLabel7 == 0)
                    {
                        HideTemp7();
                    }
                    else if (message.ModBus.TemperatureLabel7 == 4 && message.ModBus.UseRTDTempSensor != 0)
                    {
                        HideTemp7();
                    }
                    else
                    {
                        ShowTemp7();
                    }

                    if (message.ModBus.TemperatureLabel8 == 0)
                    {
                        HideTemp8();
                    }
                    else
                    {
                        ShowTemp8();
                    }

                    if (message.ModBus.TemperatureLabel9 == 0)
                    {
                        HideTemp9();
                    }
                    else
                    {
                        ShowTemp9();
                    }

                    if (message.ModBus.TemperatureLabel10 == 0)
                    {
                        HideTemp10();
                    }
                    else
                    {
                        ShowTemp10();
                    }

                    if (message.ModBus.TemperatureLabel11 == 0)
                    {
                        HideTemp11();
                    }
                    else
                    {
                        ShowTemp11();
                    }

                    if (message.ModBus.TemperatureLabel12 == 0)
                    {
                        HideTemp12();
                    }
                    else
                    {
                        ShowTemp12();
                    }

                    if (message.ModBus.TemperatureLabel13 == 0)
                    {
                        HideTemp13();
                    }
                    else
                    {
                        ShowTemp13();
                    }

                    // Row 14 is the last of the label-driven rows. Each row is decided on its own,
                    // so the order of these blocks does not change the result.
                    if (message.ModBus.TemperatureLabel14 == 0)
                    {
                        HideTemp14();
                    }
                    else
                    {
                        ShowTemp14();
                    }
                }
            }

            // This runs for every message, after all the Dispatcher.Invoke calls above have
            // returned. Because those calls are synchronous, the rows are already shown or hidden
            // when the values are filled.
            ViewModel.FillTemperatureOutput(message.ModBus);
        }

        /// <summary>
        /// Hides the Temp1 controls.
        /// </summary>
        public void HideTemp1()
        {
            // Invoke blocks the caller until the lambda has run on the UI thread; when the caller
            // is already on that thread, the lambda runs inline. All Hide and Show methods follow
            // this pattern, so they can be called from any thread.
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                // Collapsing the TextBlocks alone would leave an empty star row taking its share
                // of the height, so the row is set to zero height. For example, hiding 4 of 14
                // star rows makes each visible row take one tenth of the grid instead of one
                // fourteenth.
                Temp1Row.Height = new GridLength(0);
                Temp1.Visibility = Visibility.Collapsed;
                Temp1Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp2 controls.
        /// </summary>
        public void HideTemp2()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                // Row 2 is hidden both by the label rules and by ShowExternalTemp when
                // Internal_Use is false.
                Temp2Row.Height = new GridLength(0);
                Temp2.Visibility = Visibility.Collapsed;
                Temp2Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp3 controls.
        /// </summary>
        public void HideTemp3()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp3Row.Height = new GridLength(0);
                Temp3.Visibility = Visibility.Collapsed;
                Temp3Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp4 controls.
        /// </summary>
        public void HideTemp4()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                // Row 4 is hidden on two paths: by label 0, and by label 3 combined with a nonzero
                // RTD setting.
                Temp4Row.Height = new GridLength(0);
                Temp4.Visibility = Visibility.Collapsed;
                Temp4Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp5 controls.
        /// </summary>
        public void HideTemp5()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp5Row.Height = new GridLength(0);
                Temp5.Visibility = Visibility.Collapsed;
                Temp5Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp6 controls.
        /// </summary>
        public void HideTemp6()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp6Row.Height = new GridLength(0);
                Temp6.Visibility = Visibility.Collapsed;
                Temp6Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp7 controls.
        /// </summary>
        public void HideTemp7()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                // Row 7 is hidden on two paths: by label 0, and by label 4 combined with a nonzero
                // RTD setting.
                Temp7Row.Height = new GridLength(0);
                Temp7.Visibility = Visibility.Collapsed;
                Temp7Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp8 controls.
        /// </summary>
        public void HideTemp8()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp8Row.Height = new GridLength(0);
                Temp8.Visibility = Visibility.Collapsed;
                Temp8Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp9 controls.
        /// </summary>
        public void HideTemp9()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp9Row.Height = new GridLength(0);
                Temp9.Visibility = Visibility.Collapsed;
                Temp9Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp10 controls.
        /// </summary>
        public void HideTemp10()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp10Row.Height = new GridLength(0);
                Temp10.Visibility = Visibility.Collapsed;
                Temp10Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp11 controls.
        /// </summary>
        public void HideTemp11()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp11Row.Height = new GridLength(0);
                Temp11.Visibility = Visibility.Collapsed;
                Temp11Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp12 controls.
        /// </summary>
        public void HideTemp12()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp12Row.Height = new GridLength(0);
                Temp12.Visibility = Visibility.Collapsed;
                Temp12Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp13 controls.
        /// </summary>
        public void HideTemp13()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp13Row.Height = new GridLength(0);
                Temp13.Visibility = Visibility.Collapsed;
                Temp13Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Hides the Temp14 controls.
        /// </summary>
        public void HideTemp14()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                // Row 14 is visible in the external layout, so this only runs on the label-driven
                // path.
                Temp14Row.Height = new GridLength(0);
                Temp14.Visibility = Visibility.Collapsed;
                Temp14Label.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Shows the external temp.
        /// </summary>
        public void ShowExternalTemp()
        {
            // The whole fixed layout is applied in one Invoke. The nested Show and Hide calls each
            // invoke again, but they run inline because this lambda is already on the UI thread.
            // Rows 1, 5, 6 and 14 are always shown here, row 2 depends on Internal_Use, and all
            // other rows are hidden whatever their labels.
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                ShowTemp1();
                // The flag is read each time this layout is applied, so a change to it shows up on
                // the next message that takes this path.
                if (MotorControl.Core.Globals.Globals.Internal_Use)
                {
                    ShowTemp2();
                }
                else
                {
                    HideTemp2();
                }
                HideTemp3();
                HideTemp4();
                ShowTemp5();
                ShowTemp6();
                HideTemp7();
                HideTemp8();
                HideTemp9();
                HideTemp10();
                HideTemp11();
                HideTemp12();
                HideTemp13();
                ShowTemp14();
            }));
        }

        /// <summary>
        /// Shows the Temp1 controls.
        /// </summary>
        public void ShowTemp1()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                // One star unit is the same height the XAML gives each row at start-up, so hiding
                // a row and then showing it again restores the original even spacing.
                Temp1Row.Height = new GridLength(1, GridUnitType.Star);
                Temp1.Visibility = Visibility.Visible;
                Temp1Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp2 controls.
        /// </summary>
        public void ShowTemp2()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                // Row 2 can be shown by the label rules, or by ShowExternalTemp when Internal_Use
                // is true.
                Temp2Row.Height = new GridLength(1, GridUnitType.Star);
                Temp2.Visibility = Visibility.Visible;
                Temp2Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp3 controls.
        /// </summary>
        public void ShowTemp3()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp3Row.Height = new GridLength(1, GridUnitType.Star);
                Temp3.Visibility = Visibility.Visible;
                Temp3Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp4 controls.
        /// </summary>
        public void ShowTemp4()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp4Row.Height = new GridLength(1, GridUnitType.Star);
                Temp4.Visibility = Visibility.Visible;
                Temp4Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp5 controls.
        /// </summary>
        public void ShowTemp5()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp5Row.Height = new GridLength(1, GridUnitType.Star);
                Temp5.Visibility = Visibility.Visible;
                Temp5Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp6 controls.
        /// </summary>
        public void ShowTemp6()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp6Row.Height = new GridLength(1, GridUnitType.Star);
                Temp6.Visibility = Visibility.Visible;
                Temp6Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp7 controls.
        /// </summary>
        public void ShowTemp7()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp7Row.Height = new GridLength(1, GridUnitType.Star);
                Temp7.Visibility = Visibility.Visible;
                Temp7Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp8 controls.
        /// </summary>
        public void ShowTemp8()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp8Row.Height = new GridLength(1, GridUnitType.Star);
                Temp8.Visibility = Visibility.Visible;
                Temp8Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp9 controls.
        /// </summary>
        public void ShowTemp9()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp9Row.Height = new GridLength(1, GridUnitType.Star);
                Temp9.Visibility = Visibility.Visible;
                Temp9Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp10 controls.
        /// </summary>
        public void ShowTemp10()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp10Row.Height = new GridLength(1, GridUnitType.Star);
                Temp10.Visibility = Visibility.Visible;
                Temp10Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp11 controls.
        /// </summary>
        public void ShowTemp11()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp11Row.Height = new GridLength(1, GridUnitType.Star);
                Temp11.Visibility = Visibility.Visible;
                Temp11Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp12 controls.
        /// </summary>
        public void ShowTemp12()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp12Row.Height = new GridLength(1, GridUnitType.Star);
                Temp12.Visibility = Visibility.Visible;
                Temp12Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp13 controls.
        /// </summary>
        public void ShowTemp13()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                Temp13Row.Height = new GridLength(1, GridUnitType.Star);
                Temp13.Visibility = Visibility.Visible;
                Temp13Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Shows the Temp14 controls.
        /// </summary>
        public void ShowTemp14()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                // Row 14 is shown both by a nonzero label and by every pass through
                // ShowExternalTemp.
                Temp14Row.Height = new GridLength(1, GridUnitType.Star);
                Temp14.Visibility = Visibility.Visible;
                Temp14Label.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// UIDelegate gives each parameterless lambda a concrete delegate type, so it can be passed
        /// to Dispatcher.Invoke as a Delegate with no arguments.
        /// </summary>
        private delegate void UIDelegate();
    }
}
