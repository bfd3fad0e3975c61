/*
 * Lets the user pick one drive register from a list and shows that register's live value and unit.
 * Choosing a register fires SelectedRegisterChanged, which looks up the unit. Each
 * MessageToMonitorWindowControls broadcast then reads the chosen register from the message's
 * ModBus data into Value. An AppState message restores the saved choice for this control's
 * IndexNumber, and SaveState writes it back, so IndexNumber must be set before either of them
 * runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MotorControl.Core.Interfaces;
using MotorControl.Core.Models;
using MotorControl.Core.MvvmMessages.Tabs;
using MotorControl.Infrastructure.ModBus;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using MotorControl.Core.Mappers;
using MotorControl.Core.Interfaces.Tabs;
using MotorControl.Core.Enums;

namespace MotorControl.Commons.Views.Tabs.ERMonitorWindow
{
    public partial class ERSelectableModBusParameter : UserControl
    {
        #region DependencyProperties

        /// <summary>
        /// Binds two-way by default and updates its source as soon as it changes, so the selection
        /// writes back to a binding at once; the change callback keeps Unit in step.
        /// </summary>
        private static readonly DependencyProperty SelectedRegisterProperty = DependencyProperty.Register(
            "SelectedRegister",
            typeof(RegisterIndex),
            typeof(ERSelectableModBusParameter),
            new FrameworkPropertyMetadata(SelectedRegisterChanged)
            {
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                BindsTwoWayByDefault = true
            });

        private static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(object),
            typeof(ERSelectableModBusParameter));

        private static readonly DependencyProperty UnitProperty = DependencyProperty.Register(
            "Unit",
            typeof(string),
            typeof(ERSelectableModBusParameter));

        #endregion

        /// <summary>
        /// Resolved once per control, and null when ServiceCollectionKeeper.ServiceProvider is
        /// null.
        /// </summary>
        private readonly ISessionSaver _session = ServiceCollectionKeeper.ServiceProvider?.GetRequiredService<ISessionSaver>();
        private const string Parameter = "Parameter";

        public ERSelectableModBusParameter()
        {
            // Both handlers queue their work on the UI dispatcher, so a message sent from another
            // thread can still set dependency properties.
            Messenger.Default.Register<MessageToMonitorWindowControls>(this, MessageHandler);
            Messenger.Default.Register<AppState>(this, LoadState);
            InitializeComponent();
        }
        public IDictionary<RegisterIndex, string> Registers { get; } = RegisterToNameMapperER.Map;

        public int IndexNumber { get; set; }

        public RegisterIndex SelectedRegister
        {
            get => (RegisterIndex)GetValue(SelectedRegisterProperty);
            set => SetValue(SelectedRegisterProperty, value);
        }

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Unit
        {
            get => (string)GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }

        /// <summary>
        /// The session key is the prefix plus the index, so IndexNumber 3 is stored under
        /// "Parameter3". Two controls with the same index write to the same key.
        /// </summary>
        public void SaveState() => _session.SaveFieldValue(new ViewField(Parameter + IndexNumber, SelectedRegister));

        private static void SelectedRegisterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (ERSelectableModBusParameter)d;
            item.Unit = UnitToRegistersMapper.GetUnit(item.SelectedRegister);
        }

        private void MessageHandler(MessageToMonitorWindowControls message)
            => Dispatcher.BeginInvoke(new Action(() =>
            {
                // SelectedRegister is read when the queued action runs, not when the message
                // arrived.
                Value = RegisterToPropertyMapper.GetParameter(SelectedRegister, message.ModBus);
            }));

        private void LoadState(AppState message)
            => Dispatcher.BeginInvoke(new Action(() =>
            {
                IMonitorParameters parameters = message;
                // Setting the register here also fires SelectedRegisterChanged, so the unit is
                // refreshed along with the selection.
                SelectedRegister = EngineeringRestrictedParametersMapper.GetERRegister(parameters, IndexNumber);
            }));
    }
}
