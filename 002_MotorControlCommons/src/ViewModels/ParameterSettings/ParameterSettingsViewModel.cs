/*
 * Loads motor parameters from a Modbus register source into the parameter-settings controls and
 * reads the edited values back. It talks to the controls and the main window only through
 * `Messages`. Values read from the registers are mapped into a `ParameterSettings` model and
 * pushed to the controls together with speed limits. Values collected back from the controls are
 * validated, confirmed, and sent to the main window to apply, or written to and read from JSON
 * files. Seven expander flags are kept in step with an "expand all" flag whose counted expanders
 * depend on the firmware version. `SetModBus` must run before `UpdateData`, `CheckExpandedAll` or
 * `OnClosing`, because each of these reads `_modBus` without a null check.
 */
using MotorControl.Commons.Popups;
using MotorControl.Commons.Shared;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Globals;
using MotorControl.Core.Helpers;
using MotorControl.Core.Models;
using MotorControl.Core.MvvmMessages.ParameterSettings;
using MotorControl.Infrastructure.MvvmMessenger;
using KellermanSoftware.CompareNetObjects;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using AgileObjects.AgileMapper;
using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Commons.ViewModels.ParameterSettings
{
    using ParameterSettings = MotorControl.Core.Models.ParameterSettings;

    public class ParameterSettingsViewModel : BaseViewModel
    {
        private IModBusRegisters _modBus;
        /// <summary>
        /// Copied from `_modBus` just before each `Set` call and passed to the controls along with
        /// the model and limits.
        /// </summary>
        private IModBusRegisters _modBus2;

        /// <summary>
        /// `_isExpandedAll` is true while the whole group counts as expanded; it is flipped only
        /// through `ExpandOrCollapseAllCommandHandler` or the `IsExpandedAll` setter.
        /// </summary>
        private bool _isExpandedAll;
        private bool _isExpanded1;
        private bool _isExpanded2;
        private bool _isExpanded3;
        private bool _isExpanded4;
        private bool _isExpanded5;
        private bool _isExpanded6;
        private bool _isExpanded7;

        private readonly Messages _messages = new Messages();
        /// <summary>
        /// Used when closing to compare the register-derived model with the control values; any
        /// difference counts as unapplied edits.
        /// </summary>
        private readonly CompareLogic _compareLogic = new CompareLogic();

        public ParameterSettingsViewModel()
        {

            ApplyCommand = new RelayCommand(ApplyCommandHandler);
            CancelCommand = new RelayCommand(CancelCommandHandler);
            SetDefaultsCommand = new RelayCommand(SetDefaultsCommandHandler);
            ExpandOrCollapseAllCommand = new RelayCommand(ExpandOrCollapseAllCommandHandler);
            SaveConfigCommand = new RelayCommandAsync(SaveConfigCommandHandler);
            LoadConfigCommand = new RelayCommandAsync(LoadConfigCommandHandler);

            // A refresh request from elsewhere reloads everything from the registers and discards
            // edits in the controls.
            Messenger.Default.Register<MessageToParameterSettingsControls_Refresh>(this, x =>
            {
                RefreshCommandHandler();
            });

            // Window closing arrives as a message, so `OnClosing` can cancel the close through
            // `e.Args`.
            Messenger.Default.Register<CloseEventArgs>(this, x =>
            {
                OnClosing(this, x);
            });
        }


        public RelayCommand ApplyCommand { get; }
        public RelayCommand SaveCommand { get; }
        public RelayCommand CancelCommand { get; }
        public RelayCommand SetDefaultsCommand { get; }

        public RelayCommand ExpandOrCollapseAllCommand { get; set; }

        public RelayCommandAsync SaveConfigCommand { get; }
        public RelayCommandAsync LoadConfigCommand { get; }

        public bool IsExpandedAll
        {
            get => _isExpandedAll;
            set
            {
                SetPropertyValue(ref _isExpandedAll, value);
                // `_isExpandedAll` is stored before the expanders are set, so each expander
                // setter's call to `CheckExpandedAll` already sees the new flag and does not
                // toggle it back. The assignment chain sets `IsExpanded7` first and `IsExpanded1`
                // last.
                IsExpanded1 = IsExpanded2 = IsExpanded3 = IsExpanded4 = IsExpanded5 = IsExpanded6 = IsExpanded7 = value;
            }
        }
        public bool IsExpanded1
        {
            get => _isExpanded1;
            set
            {
                // Every single-expander change rechecks whether the group as a whole is now fully
                // open or fully closed.
                SetPropertyValue(ref _isExpanded1, value);

                CheckExpandedAll();
            }
        }

        public bool IsExpanded2
        {
            get => _isExpanded2;
            set
            {
                SetPropertyValue(ref _isExpanded2, value);
                CheckExpandedAll();
            }
        }

        public bool IsExpanded3
        {
            get => _isExpanded3;
            set
            {
                SetPropertyValue(ref _isExpanded3, value);
                CheckExpandedAll();
            }
        }

        public bool IsExpanded4
        {
            get => _isExpanded4;
            set
            {
                SetPropertyValue(ref _isExpanded4, value);
                CheckExpandedAll();
            }
        }

        public bool IsExpanded5
        {
            get => _isExpanded5;
            set
            {
                SetPropertyValue(ref _isExpanded5, value);
                CheckExpandedAll();
            }
        }

        public bool IsExpanded6
        {
            get => _isExpanded6;
            set
            {
                SetPropertyValue(ref _isExpanded6, value);
                CheckExpandedAll();
            }
        }
        public bool IsExpanded7
        {
            get => _isExpanded7;
            set
            {
                SetPropertyValue(ref _isExpanded7, value);
                CheckExpandedAll();
            }
        }


        /// <summary>
        /// Compares what the registers hold with what the controls show, and asks before closing if
        /// they differ. If the user declines, `e.Args.Cancel` is set. If the mapping yields no
        /// model, no comparison or prompt happens. `base.OnClosing` runs in every case.
        /// </summary>
        public void OnClosing(object sender, CloseEventArgs e)
        {
            var modelData = GetParameterSettingsModel(_modBus);
            if (modelData != null)
            {
                var fromControls = GetDataFromControls();
                if (!_compareLogic.Compare(modelData, fromControls).AreEqual)
                {
                    e.Skip = false;
                    if (!MotorControlDialog.Show("Some parameters in the Parameter Settings block\n haven't been applied.\n Don't apply parameters and exit?"))
                    {
                        e.Args.Cancel = true;
                    }
                }
            }

            base.OnClosing(sender, e.Args);
        }

        public void CheckExpandedAll()
        {           
            // The firmware version decides how many expanders count: seven when the Gen41 check
            // passes, six when only the failover check passes, otherwise five. The Gen41 check is
            // tried first. Example: on the five-expander branch, opening expanders 1 to 5 with the
            // flag off toggles `IsExpandedAll` to true, which also sets 6 and 7 open. Closing all
            // five with the flag on toggles it off.
            if (Compatibility.CheckCIMCompatibility(_modBus.DeviceFWVersionCimMajor, _modBus.DeviceFWVersionCimMinor, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, _modBus.DeviceFWVersionCimBuild))
            {
                if (_isExpanded1 && _isExpanded2 && _isExpanded3 && _isExpanded4 && _isExpanded5 && _isExpanded6 && _isExpanded7 && !_isExpandedAll)
                {
                    ExpandOrCollapseAllCommandHandler();
                }
                else if (!_isExpanded1 && !_isExpanded2 && !_isExpanded3 && !_isExpanded4 && !_isExpanded5 && !_isExpanded6 && !_isExpanded7 && _isExpandedAll)
                {
                    ExpandOrCollapseAllCommandHandler();
                }
            }
            else if (Compatibility.CheckCIMCompatibility(_modBus.DeviceFWVersionCimMajor, _modBus.DeviceFWVersionCimMinor, Globals.FailOverAddedCIMMajor, Globals.FailOverAddedCIMMinor, _modBus.DeviceFWVersionCimBuild))
            {
                if (_isExpanded1 && _isExpanded2 && _isExpanded3 && _isExpanded4 && _isExpanded5 && _isExpanded6 && !_isExpandedAll)
                {
                    ExpandOrCollapseAllCommandHandler();
                }
                else if (!_isExpanded1 && !_isExpanded2 && !_isExpanded3 && !_isExpanded4 && !_isExpanded5 && !_isExpanded6 && _isExpandedAll)
                {
                    ExpandOrCollapseAllCommandHandler();
                }
            }
            else
            {
                if (_isExpanded1 && _isExpanded2 && _isExpanded3 && _isExpanded4 && _isExpanded5 && !_isExpandedAll)
                {
                    ExpandOrCollapseAllCommandHandler();
                }
                else if (!_isExpanded1 && !_isExpanded2 && !_isExpanded3 && !_isExpanded4 && !_isExpanded5 && _isExpandedAll)
                {
                    ExpandOrCollapseAllCommandHandler();
                }
            }
        }

        /// <summary>
        /// Throws on null and returns the instance so calls can be chained.
        /// </summary>
        public ParameterSettingsViewModel SetModBus(IModBusRegisters modBus)
        {
            _modBus = modBus ?? throw new NullReferenceException("modBus");
            return this;
        }

        /// <summary>
        /// Reads the model and limits on the calling thread, then resets, fills and revalidates the
        /// controls on the UI thread. `Reset` runs before `Set`, and `RevalidateInputs` runs last
        /// so validation sees the new values.
        /// </summary>
        public void UpdateData()
        {
            var model = GetParameterSettingsModel(_modBus);
            var additional = GetParameterSettingsAdditonalModel(_modBus);
            _modBus2 = _modBus;
            DispatcherHelper.ExecuteOnUI(() =>
                _messages
                    .To
                    .ParameterSettingsControls
                    .Reset()
                    .Set(model, _modBus2, additional)
                    .RevalidateInputs());
        }

        private void ApplyCommandHandler()
        {
            var isValid = true;
            // Each control reports a result through the callback, and `&=` makes one false result
            // fail the whole check. If no control answers, `isValid` stays true.
            _messages
                .To
                .ParameterSettingsControls
                .Validate(res => isValid &= res);

            if (!isValid)
            {
                return;
            }

            if (MotorControlDialog.Show("Apply Changes:\nSubmit current settings to hardware?"))
            {
                // The model built from the controls goes to the main window, which performs the
                // hardware write; nothing is sent if the dialog is declined.
                var model = (ParameterSettings)GetDataFromControls();
                _messages.To.MainWindow.ApplyParameterSettings(model);
            }
        }

        private void RefreshCommandHandler() => UpdateData();


        /// <summary>
        /// On confirmation, control values are replaced with fresh register values, and any
        /// unapplied edits are lost.
        /// </summary>
        private void CancelCommandHandler()
        {
            if (MotorControlDialog.Show("Restore settings from hardware?"))
            {
                UpdateData();
            }            
        }

        /// <summary>
        /// Defaults are set in the controls only; they reach the hardware only after Apply.
        /// </summary>
        private void SetDefaultsCommandHandler() => _messages.To.ParameterSettingsControls.SetDefaults();

        private async Task SaveConfigCommandHandler()
        {
            // The dialog starts in the folder of the running assembly.
            var sfd = new SaveFileDialog
            {
                InitialDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath),
                Filter = "Settings files (*.json)|*.json|All files (*.*)|*.*"
            };

            if (sfd.ShowDialog() == true)
            {
                // An existing file is deleted first because `File.OpenWrite` does not truncate. A
                // shorter JSON would otherwise leave old trailing bytes and produce invalid JSON.
                if (File.Exists(sfd.FileName))
                {
                    File.Delete(sfd.FileName);
                }

                var settings = GetDataFromControls();

                await using var fileStream = File.OpenWrite(sfd.FileName);
                // The value is typed as `object`, so `System.Text.Json` writes the properties of
                // its runtime type, `ParameterSettings`.
                await System.Text.Json.JsonSerializer.SerializeAsync(fileStream, settings);
            }
        }

        private async Task LoadConfigCommandHandler()
        {
            var ofd = new OpenFileDialog
            {
                Filter = "Settings files (*.json)|*.json|All files (*.*)|*.*",
                InitialDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath),
                Multiselect = false
            };

            if (ofd.ShowDialog() == true)
            {
                await using var fileStream = File.OpenRead(ofd.FileName);
                var settings = await System.Text.Json.JsonSerializer.DeserializeAsync<ParameterSettings>(fileStream);

                // Motor-type speed limits still come from the registers, but the user speed limits
                // are taken from the loaded file. The controls therefore validate against the
                // file's user range.
                var additions = GetParameterSettingsAdditonalModel(_modBus);
                _modBus2 = _modBus;
                additions.SpeedUserMax = Convert.ToInt32(settings.SpeedUserMax);
                additions.SpeedUserMin = Convert.ToInt32(settings.SpeedUserMin);

                // Loading only fills the controls; the device is unchanged until Apply.
                _messages
                    .To
                    .ParameterSettingsControls
                    .Reset()
                    .Set(settings, _modBus2, additions)
                    .RevalidateInputs();
            }
        }

        private void ExpandOrCollapseAllCommandHandler()
            => IsExpandedAll = !_isExpandedAll;

        /// <summary>
        /// A new empty model is passed to the controls, and each control writes its own values into
        /// it.
        /// </summary>
        private object GetDataFromControls()
        {
            var model = new ParameterSettings();

            _messages
                .To
                .ParameterSettingsControls
                .Get(model);

            return model;
        }

        private ParameterSettingsAdditional GetParameterSettingsAdditonalModel(IModBusRegisters modBus)
        {
            // The motor-type limit registers are used only when the major version is not 3 and the
            // model-speed compatibility check passes. Otherwise the model limit registers fill the
            // same fields. User speed limits come from the user registers in both branches.
            if (modBus.DeviceFWVersionCimMajor != 3 && Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, Globals.ModelSpeedAddedCIMMajor, Globals.ModelSpeedAddedCIMMinor, modBus.DeviceFWVersionCimBuild))
            {
                return new ParameterSettingsAdditional
                {
                    LimitsSpeedMotorTypeMax = modBus.LimitsSpeedMotorTypeMax,
                    LimitsSpeedMotorTypeMin = modBus.LimitsSpeedMotorTypeMin,
                    SpeedUserMin = modBus.LimitsSpeedUserMin,
                    SpeedUserMax = modBus.LimitsSpeedUserMax
                };
            }
            return new ParameterSettingsAdditional
            {
                LimitsSpeedMotorTypeMax = modBus.LimitsSpeedModelMax,
                LimitsSpeedMotorTypeMin = modBus.LimitsSpeedModelMin,
                SpeedUserMin = modBus.LimitsSpeedUserMin,
                SpeedUserMax = modBus.LimitsSpeedUserMax
            };
        }

        private ParameterSettings GetParameterSettingsModel(IModBusRegisters modBus)
        {
            // `AgileMapper` copies matching members of the register source into a new
            // `ParameterSettings`.
            return Mapper.Map(modBus).ToANew<ParameterSettings>();
        }
    }
}
