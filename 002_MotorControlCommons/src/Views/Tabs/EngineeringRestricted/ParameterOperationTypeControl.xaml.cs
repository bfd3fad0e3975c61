/*
 * Edits a single choice, whether the foldback input source is enabled, through a combo box whose
 * selected index is two-way bound to an integer dependency property. Messages drive the panel just
 * like the other restricted panels: copy to or from the model with AgileMapper, reset, validate or
 * revalidate. Unlike them, it has no firmware-dependent layout.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.EngineeringRestricted;
using System;
using System.Windows;
using MotorControl.Infrastructure.MvvmMessenger;
using MotorControl.Core.Enums;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using AgileObjects.AgileMapper;
using MotorControl.Commons.Popups;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    /// <summary>
    /// Interaction logic for ParameterOperationTypeControl.xaml
    /// </summary>
    public partial class ParameterOperationTypeControl : EngineeringRestricted, IEROperationType
    {
        #region -- Constructor --
        public ParameterOperationTypeControl()
        {
            Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);
            InitializeComponent();
            // The label reads "(1208) Enable FoldBack Input Source".
            enableFoldbackInputSource.Content = "(" + 1208.ToString() + ") Enable FoldBack Input Source";
        }
        #endregion

        #region -- Dependency Properties --
        /// <summary>
        /// The registered name comes from nameof(SelectedIndexEnableFoldback), which is the name
        /// both the XAML binding and AgileMapper use, and with no metadata the value starts at 0,
        /// which selects "Disable".
        /// </summary>
        private static readonly DependencyProperty SelectedIndexEnableFoldbackInputSourceProperty = DependencyProperty.Register(nameof(SelectedIndexEnableFoldback), typeof(int), typeof(ParameterOperationTypeControl));
        #endregion

        #region -- Properties --
        public int SelectedIndexEnableFoldback
        {
            get => (int)GetValue(SelectedIndexEnableFoldbackInputSourceProperty);
            set => SetValue(SelectedIndexEnableFoldbackInputSourceProperty, value);
        }
        /// <summary>
        /// Index in this array is the stored value: 0 shows "Disable" and 1 shows "Enable", so
        /// reordering it would invert what the model receives.
        /// </summary>
        public string[] EnableFoldbackInputSources { get; } = { "Disable", "Enable" };
        #endregion

        #region -- MVVM --
        /// <summary>
        /// Any mode not listed here reaches the default branch and throws; the model must
        /// implement IEROperationType for the casts to succeed.
        /// </summary>
        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.SetModelWithControlValue:
                    SetModelWithControlValues((IEROperationType)message.Model);
                    break;
                case MessageParametersMode.Update:
                    UpdateData((IEROperationType)message.Model);
                    break;
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.ValidateCheck:
                    var result = InvalidFields();
                    var valid = result.Count == 0;
                    if (!valid)
                    {
                        MotorControlDialog.Show($"Operation Type Settings\nValidation Error:\n{string.Join("\n", result.ToArray())}", true);
                    }
                    message.SetValidState(valid);
                    break;
                case MessageParametersMode.SetValidation:
                    Revalidate();
                    break;
                case MessageParametersMode.SetDefaults:
                    // As in the other panels, the code holds no default for this choice.
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Model");
            }
        }
        #endregion

        #region -- Methods --
        private void SetModelWithControlValues(IEROperationType model)
        {
            // Copies the selected index as-is, so the model receives 0 or 1 rather than the
            // displayed text.
            Mapper.Map(this).Over(model);
        }

        private void UpdateData(IEROperationType model)
        {
            Mapper.Map(model).Over(this);
        }
        #endregion
    }
}
