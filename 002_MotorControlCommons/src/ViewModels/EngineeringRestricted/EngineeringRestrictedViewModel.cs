/*
 * Keeps an editor of restricted device parameters in step with the register source supplied
 * through SetModBus. Values are mapped from the registers into an EngineeringRestricted model and
 * pushed to the controls through messages to EngineeringRestrictedControls. For applying, saving
 * and the close-time comparison, values are read back from the controls into a fresh model. Apply,
 * Cancel, Set Defaults, Save and Load are commands, while refresh and window-close events arrive
 * over the MVVM Light messenger. Nine expander flags and an all-flag keep each other consistent,
 * and the firmware version decides which expanders count.
 */
using System;
using System.Linq;
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Commons.Popups;
using MotorControl.Commons.Shared;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Globals;
using MotorControl.Core.Helpers;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.Models;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using MotorControl.Infrastructure.MvvmMessenger;
using System.Threading.Tasks;
using System.Windows;
using System.IO;
using Microsoft.Win32;
using System.Text.Json;
using System.Reflection;
using KellermanSoftware.CompareNetObjects;

namespace MotorControl.Commons.ViewModels.EngineeringRestricted
{
   public class EngineeringRestrictedViewModel : BaseViewModel
   {
      /// <summary>
      /// Register source set by SetModBus; CheckExpandedAll reads the firmware version from it, so
      /// SetModBus must run before any expander changes.
      /// </summary>
      private IModBusRegisters _modBus;
      /// <summary>
      /// Copy of _modBus taken just before the controls are filled, and passed to them together
      /// with the model.
      /// </summary>
      private IModBusRegisters _modBus2;

      private Messages _messages = new Messages();
      /// <summary>
      /// Compares the register-mapped model with one read from the controls to detect unapplied
      /// edits at close.
      /// </summary>
      private CompareLogic _compareLogic = new CompareLogic();

      public EngineeringRestrictedViewModel()
      {
         ApplyCommand = new RelayCommand(ApplyCommandHandler);
         CancelCommand = new RelayCommand(CancelCommandHandler);
         SetDefaultsCommand = new RelayCommand(SetDefaultsCommandHandler);
         ExpandOrCollapseAllCommand = new RelayCommand(ExpandOrCollapseAllCommandHandler);
         SaveConfigCommand = new RelayCommandAsync(SaveConfigCommandHandler);
         LoadConfigCommand = new RelayCommandAsync(LoadConfigCommandHandler);

         // A refresh message from elsewhere reloads everything from the registers through
         // UpdateData.
         Messenger.Default.Register<MessageToEngineeringRestrictedControls_Refresh>
            (this, x => { RefreshCommandHandler(); });

         // Window closing arrives as a message so this view model can veto it.
         Messenger.Default.Register<CloseEventArgs>(this, x => { OnClosing(this, x); });
      }

      public RelayCommand ApplyCommand { get; }
      public RelayCommand SaveCommand { get; }
      public RelayCommand CancelCommand { get; }
      public RelayCommand SetDefaultsCommand { get; }
      public RelayCommand ExpandOrCollapseAllCommand { get; set; }

      public RelayCommandAsync SaveConfigCommand { get; }
      public RelayCommandAsync LoadConfigCommand { get; }

      private bool _isExpandedAll;
      /// <summary>
      /// Setting it pushes the same value into all nine expanders; each of those setters then calls
      /// CheckExpandedAll, which finds them consistent with the new flag and changes nothing more.
      /// </summary>
      public bool IsExpandedAll
      {
         get { return _isExpandedAll; }
         set
         {
            SetPropertyValue(ref _isExpandedAll, value);

            IsExpanded1 = IsExpanded2 = IsExpanded3 = IsExpanded4 = IsExpanded5 = IsExpanded6 = IsExpanded7 = IsExpanded8 = IsExpanded9 = value;
         }
      }

      private bool _isExpanded1;
      /// <summary>
      /// Each expander setter stores its value and then lets CheckExpandedAll bring the all-flag
      /// into line; for example, opening the last closed panel flips the all-flag to true.
      /// </summary>
      public bool IsExpanded1
      {
         get { return _isExpanded1; }
         set { SetPropertyValue(ref _isExpanded1, value); CheckExpandedAll(); }
      }

      private bool _isExpanded2;
      public bool IsExpanded2
      {
         get { return _isExpanded2; }
         set { SetPropertyValue(ref _isExpanded2, value); CheckExpandedAll(); }
      }

      private bool _isExpanded3;
      public bool IsExpanded3
      {
         get { return _isExpanded3; }
         set { SetPropertyValue(ref _isExpanded3, value); CheckExpandedAll(); }
      }

      private bool _isExpanded4;
      public bool IsExpanded4
      {
         get { return _isExpanded4; }
         set { SetPropertyValue(ref _isExpanded4, value); CheckExpandedAll(); }
      }

      private bool _isExpanded5;
      public bool IsExpanded5
      {
         get { return _isExpanded5; }
         set { SetPropertyValue(ref _isExpanded5, value); CheckExpandedAll(); }
      }

      private bool _isExpanded6;
      public bool IsExpanded6
      {
         get { return _isExpanded6; }
         set { SetPropertyValue(ref _isExpanded6, value); CheckExpandedAll(); }
      }

      private bool _isExpanded7;
      public bool IsExpanded7
      {
         get { return _isExpanded7; }
         set { SetPropertyValue(ref _isExpanded7, value); CheckExpandedAll(); }
      }

      private bool _isExpanded8;
      public bool IsExpanded8
      {
         get { return _isExpanded8; }
         set { SetPropertyValue(ref _isExpanded8, value); CheckExpandedAll(); }
      }

      private bool _isExpanded9;
      public bool IsExpanded9
      {
         get { return _isExpanded9; }
         set { SetPropertyValue(ref _isExpanded9, value); CheckExpandedAll(); }
      }

      /// <summary>
      /// The user is asked only when the controls differ from the register values; e.Skip is
      /// cleared and declining the prompt cancels the close. Matching values, or a null model, go
      /// straight to the base handler.
      /// </summary>
      public void OnClosing(object sender, CloseEventArgs e)
      {
         var fromModel = GetEngineeringRestrictedModel(_modBus);
         if (fromModel != null)
         {
            var fromControls = GetDataFromControls();
            if (!_compareLogic.Compare(fromModel, fromControls).AreEqual)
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

      /// <summary>
      /// The version is compared as major, then minor, so 1.10 is newer than 1.3. Below
      /// 1.3, only expanders 1, 2, 3, 5, 6 and 7 are checked. When every checked expander is open
      /// while the all-flag is off, or all are closed while it is on, the flag is toggled, which
      /// sets all nine.
      /// </summary>
      public void CheckExpandedAll()
      {
         if (_modBus.DeviceFWVersionCimMajor > Globals.ERReg2AddedCIMMajor || (_modBus.DeviceFWVersionCimMajor == Globals.ERReg2AddedCIMMajor && _modBus.DeviceFWVersionCimMinor >= Globals.ERReg2AddedCIMMinor))
         {
            if ((_isExpanded1 && _isExpanded2 && _isExpanded3 && _isExpanded4 && _isExpanded5 && _isExpanded6 && _isExpanded7 && _isExpanded8 && _isExpanded9 && !_isExpandedAll) ||
               (!_isExpanded1 && !_isExpanded2 && !_isExpanded3 && !_isExpanded4 && !_isExpanded5 && !_isExpanded6 && !_isExpanded7 && !_isExpanded8 && !_isExpanded9 && _isExpandedAll) )
            {
               ExpandOrCollapseAllCommandHandler();
            }
         }
         else
         {
            if ((_isExpanded1 && _isExpanded2 && _isExpanded3 && _isExpanded5 && _isExpanded6 && _isExpanded7 && !_isExpandedAll) ||
               (!_isExpanded1 && !_isExpanded2 && !_isExpanded3 && !_isExpanded5 && !_isExpanded6 && !_isExpanded7 && _isExpandedAll) )
            {
               ExpandOrCollapseAllCommandHandler();
            }
         }
      }

      /// <summary>
      /// Rejects null with an exception naming the parameter, and returns the instance so calls can
      /// be chained.
      /// </summary>
      public EngineeringRestrictedViewModel SetModBus(IModBusRegisters modBus)
      {
         _modBus = modBus ?? throw new NullReferenceException(nameof(modBus));
         return this;
      }

      /// <summary>
      /// Mapping runs on the calling thread; the controls are then reset, filled and revalidated on
      /// the UI thread in that order, so validation sees the new values.
      /// </summary>
      public void UpdateData()
      {
         var model = GetEngineeringRestrictedModel(_modBus);
         _modBus2 = _modBus;
         DispatcherHelper.ExecuteOnUI(() =>
         {
            _messages.To.EngineeringRestrictedControls
               .Reset().Set(model, _modBus2).RevalidateInputs();
         });
      }

      /// <summary>
      /// Validate calls back per control and the results are ANDed, so one failure aborts before
      /// the confirmation; on agreement the controls' values go to the main window.
      /// </summary>
      private void ApplyCommandHandler()
      {
         bool isValid = true;
         _messages.To.EngineeringRestrictedControls.Validate(res => { isValid &= res; });
         if (!isValid)
         {
            return;
         }

         if (MotorControlDialog.Show("Apply Changes:\nSubmit current settings to hardware?"))
         {
            var newData = (MotorControl.Core.Models.EngineeringRestricted)GetDataFromControls();
            _messages.To.MainWindow.ApplyEngineeringRestricted(newData);
         }
      }

      private void RefreshCommandHandler()
      {
         UpdateData();
      }

      /// <summary>
      /// Discards edits by reloading from the registers, but only after confirmation.
      /// </summary>
      private void CancelCommandHandler()
      {
         if (MotorControlDialog.Show("Restore settings from hardware?"))
         {
            UpdateData();
         }
      }

      /// <summary>
      /// Resets only the controls, with no confirmation and nothing sent to hardware.
      /// </summary>
      private void SetDefaultsCommandHandler()
      {
         _messages.To.EngineeringRestrictedControls.SetDefaults();
      }

      private async Task SaveConfigCommandHandler()
      {
         // The dialog starts in the folder holding the executing assembly.
         var sfd = new SaveFileDialog
         {
            InitialDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath),
            Filter = "Settings files (*.json)|*.json|All files (*.*)|*.*"
         };

         if (sfd.ShowDialog() == true)
         {
            // The existing file is deleted first because File.OpenWrite does not truncate, so
            // shorter JSON would otherwise leave trailing bytes of the old content.
            if (File.Exists(sfd.FileName))
            {
               File.Delete(sfd.FileName);
            }

            var content = GetDataFromControls();
            await using var fileStream = File.OpenWrite(sfd.FileName);
            await JsonSerializer.SerializeAsync(fileStream, content);
         }
      }

      /// <summary>
      /// Loaded values go only into the controls, as UpdateData does but without the dispatcher
      /// hop; nothing reaches hardware until Apply.
      /// </summary>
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
            var eng = await JsonSerializer.DeserializeAsync<MotorControl.Core.Models.EngineeringRestricted>(fileStream);
            _modBus2 = _modBus;
            _messages.To.EngineeringRestrictedControls
               .Reset().Set(eng, _modBus2).RevalidateInputs();
         }
      }

      private void ExpandOrCollapseAllCommandHandler()
      {
         IsExpandedAll = !_isExpandedAll;
      }

      /// <summary>
      /// Each call builds a new model that the controls fill in, so callers never share an
      /// instance.
      /// </summary>
      private object GetDataFromControls()
      {
         MotorControl.Core.Models.EngineeringRestricted model = new MotorControl.Core.Models.EngineeringRestricted();
         _messages.To.EngineeringRestrictedControls.Get(model);
         return model;
      }

      /// <summary>
      /// AgileMapper copies matching members from the register interface into a new model, the
      /// hardware side of every reload and close-time comparison.
      /// </summary>
      private MotorControl.Core.Models.EngineeringRestricted GetEngineeringRestrictedModel(IModBusRegisters modBus)
      {
         return Mapper.Map(modBus).ToANew<MotorControl.Core.Models.EngineeringRestricted>();
      }
   }
}
