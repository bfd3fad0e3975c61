/*
 * Shows or hides groups of engineering tabs in response to three MVVM Light messages. A
 * connection-state message sets Connected, clears the selection and reapplies the ER tab group
 * according to Globals.Internal_Use. A checked-status message shows or collapses the graphical
 * readbacks tab, and a deselect message clears the selection. Every visibility change goes through
 * the dispatcher, so the handlers can be reached from any thread.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Globals;
using MotorControl.Core.MvvmMessages.Tabs;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs
{
    /// <summary>
    /// Interaction logic for EngineerTabsControl.xaml
    /// </summary>
    public partial class EngineerTabsControl : TabsControl
    {
        private delegate void UIDelegate();

        public EngineerTabsControl()
        {
            // Three messages drive the tab set: connection state, checked status and deselection.
            Messenger.Default.Register<MessageToTabsControl_UpdateConnectionState>(this, UpdateConnectionState);
            Messenger.Default.Register<MessageToTabsControl_UpdateCheckedStatus>(this, UpdateCheckedStatus);
            Messenger.Default.Register<MessageToTabsControl_Deselect>(this, Deselect);

            InitializeComponent();

            // Needs the tabs that InitializeComponent creates. Only the ER group starts collapsed;
            // the graphical readbacks and Gen2 firmware tabs keep their XAML visibility, which for
            // a TabItem defaults to Visible, until something changes it.
            CollapsedERSettings();
        }

        #region Tab: Graphical Readbacks
        /// <summary>
        /// UserControl does not have public access of members thusly need to use public delegates.
        /// Collapsed Graphical Readbacks
        /// </summary>
        public void CollapsedGraphicalReadbacks()
        {
            // Synchronous dispatch: the tab is hidden before the method returns, whatever thread
            // sent the status message.
            Dispatcher.Invoke(new UIDelegate(() =>
            {               
                graphicalReadbacks.Visibility = Visibility.Collapsed;                
            }));
        }

        /// <summary>
        /// UserControl does not have public access of members thusly need to use public delegates.
        /// Shows Graphical Readbacks
        /// </summary>
        public void ShowGraphicalReadbacks()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {                
                graphicalReadbacks.Visibility = Visibility.Visible;                
            }));
        }
        #endregion

        #region Tab: ERSettings
        /// <summary>
        /// UserControl does not have public access of members thusly need to use public delegates.
        /// Collapsed ER Settings
        /// </summary>
        public void CollapsedERSettings()
        {
            // The four tabs act as one group and always change together.
            Dispatcher.Invoke(new UIDelegate(() =>
            {                
                eRParameterSettings.Visibility = Visibility.Collapsed;
                eRParameterMonitor.Visibility = Visibility.Collapsed;
                debugInfo.Visibility = Visibility.Collapsed;
                digitalReadbacks.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// UserControl does not have public access of members thusly need to use public delegates.
        /// Shows ER Settings
        /// </summary>
        public void ShowERSettings()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {                
                eRParameterSettings.Visibility = Visibility.Visible;
                eRParameterMonitor.Visibility = Visibility.Visible;
                debugInfo.Visibility = Visibility.Visible;
                digitalReadbacks.Visibility = Visibility.Visible;
            }));
        }
        #endregion

        #region Tab: Gen2FWUpdate
        /// <summary>
        /// UserControl does not have public access of members thusly need to use public delegates.
        /// Collapsed Gen2FWUpdate
        /// </summary>
        public void CollapsedGen2FWUpdate()
        {
            // None of this class's message handlers calls this method or ShowGen2FWUpdate.
            Dispatcher.Invoke(new UIDelegate(() =>
            {                
                Gen2FirmwareUpdate.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// UserControl does not have public access of members thusly need to use public delegates.
        /// Shows Gen2FWUpdate
        /// </summary>
        public void ShowGen2FWUpdate()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {                
                Gen2FirmwareUpdate.Visibility = Visibility.Visible;                
            }));
        }
        #endregion

        /// <summary>
        /// Deselect Tab
        /// </summary>
        /// <param name="message"></param>
        private void Deselect(MessageToTabsControl_Deselect message)
        {
            // Sets NoneSelected directly on the thread that delivered the message, whereas
            // UpdateConnectionState queues the same assignment on the dispatcher.
            NoneSelected = true;
        }

        /// <summary>
        /// Update Connection State
        /// </summary>
        /// <param name="message"></param>
        private void UpdateConnectionState(MessageToTabsControl_UpdateConnectionState message)
        {
            // BeginInvoke only queues this work. When the handler runs on the UI thread, the ER
            // tab change below, made through synchronous Invoke, is applied before Connected and
            // NoneSelected are set. Every connection message, connect or disconnect, clears the
            // selection.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                Connected = message.Connected;
                NoneSelected = true;
            }));

            // The ER group follows Globals.Internal_Use, not message.Connected. An internal build
            // shows the group after a disconnect too, and a non-internal build keeps it collapsed
            // after connecting.
            if (!Globals.Internal_Use)
            {
                CollapsedERSettings();
            }
            else
            {
                ShowERSettings();
            }
        }

        /// <summary>
        /// Update Checked Status
        /// </summary>
        /// <param name="message"></param>
        private void UpdateCheckedStatus(MessageToTabsControl_UpdateCheckedStatus message)
        {
            // True shows the graphical readbacks tab and false collapses it, so the tab matches
            // the last checked status received.
            if (message.CheckedStatus)
            {
                ShowGraphicalReadbacks();
            }
            else
            {
                CollapsedGraphicalReadbacks();
            }
        }
    }
}
