/*
 * Formats a drive's identity registers into the strings shown on the debug information tab.
 * UpdateData reads one register snapshot and sets every property. When the CIM hardware ID matches
 * Globals.GEN4CIMHardware, the stator part number, VFD rating and frame size are built from
 * numeric registers; otherwise they come from a fixed table keyed by model number. PadZeroes
 * supplies the fixed-width digit strings that the substring slicing and the MAC formatting depend
 * on.
 */
using System.Windows.Controls;
using MotorControl.Commons.Shared;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Infrastructure.MvvmMessenger;
using Messages = MotorControl.Infrastructure.MvvmMessenger.Messages;

namespace MotorControl.Commons.ViewModels.Tabs
{
    public class DebugInformationViewModel : BaseViewModel
    {
        private string _model;
        private string _stator;
        private string _vfd;
        private string _frameSize;
        private string _motorType;
        private string _parameterTableVersion;
        private string _fsfRevision;
        private string _mACAddress;
        private string _hardwareIDWord;
        private string _hardwareIDINV;
        private string _hardwareIDVFD;
        private string _hardwareIDCIM;

        private Messages _messages;

        public DebugInformationViewModel()
        {
            _messages = new Messages();
        }

        public string Model
        {
            get => _model;
            set => SetPropertyValue(ref _model, value);
        }

        public string Stator
        {
            get => _stator;
            set => SetPropertyValue(ref _stator, value);
        }

        public string VFD
        {
            get => _vfd;
            set => SetPropertyValue(ref _vfd, value);
        }

        public string FrameSize
        {
            get => _frameSize;
            set => SetPropertyValue(ref _frameSize, value);
        }

        public string MotorType
        {
            get => _motorType;
            set => SetPropertyValue(ref _motorType, value);
        }

        public string ParameterTableVersion
        {
            get => _parameterTableVersion;
            set => SetPropertyValue(ref _parameterTableVersion, value);
        }

        public string FSFRevision
        {
            get => _fsfRevision;
            set => SetPropertyValue(ref _fsfRevision, value);
        }

        public string MACAddress
        {
            get => _mACAddress;
            set => SetPropertyValue(ref _mACAddress, value);
        }

        public string HardwareIDWord
        {
            get => _hardwareIDWord;
            set => SetPropertyValue(ref _hardwareIDWord, value);
        }

        public string HardwareIDINV
        {
            get => _hardwareIDINV;
            set => SetPropertyValue(ref _hardwareIDINV, value);
        }

        public string HardwareIDVFD
        {
            get => _hardwareIDVFD;
            set => SetPropertyValue(ref _hardwareIDVFD, value);
        }

        public string HardwareIDCIM
        {
            get => _hardwareIDCIM;
            set => SetPropertyValue(ref _hardwareIDCIM, value);
        }

        /// <summary>
        /// Each call overwrites every property, so the tab always shows the latest snapshot.
        /// </summary>
        public void UpdateData(IModBusRegisters modBus)
        {
            Model = modBus.DeviceModelNumber.ToString();
            if (modBus.HardwareIDCIM == Globals.GEN4CIMHardware)
            {
                // Pads the stator type to five digits, then splits them 3 and 2: stator type 2202
                // becomes "02202" and gives "PCB500022-02". A value longer than five digits is not
                // padded, and any digits after the fifth are dropped.
                string stator = PadZeroes(modBus.DeviceStatorType.ToString(), 5);
                Stator = "PCB500" + stator.Substring(0, 3) + "-" + stator.Substring(3, 2);
                // Horsepower is padded to four digits and read as two whole digits and two
                // fractional digits: 750 becomes "0750" and gives "7", then "7.50", while 1000
                // becomes "1000" and gives "10" with no fraction.
                string vfd = PadZeroes(modBus.DeviceHorsepower.ToString(), 4);
                // Drops a leading zero so a single-digit rating shows as "7" rather than "07".
                if (vfd.Substring(0, 1) == "0")
                {
                    VFD = vfd.Substring(1, 1);
                }
                else
                {
                    VFD = vfd.Substring(0, 2);
                }
                if (vfd.Substring(2, 2) != "00")
                {
                    VFD = VFD + "." + vfd.Substring(2, 2);
                }
                // Appends the first character of the model number, e.g. horsepower 750 with model
                // 201 gives "7.50HP-GEN 2".
                VFD = VFD + ("HP-GEN ") + modBus.DeviceModelNumber.ToString().Substring(0, 1);
                // Frame size is padded to three digits, e.g. 90 shows as "090".
                FrameSize = PadZeroes(modBus.DeviceFrameSize.ToString(), 3);
            }
            else
            {
                // Without the matching CIM hardware these three fields come from this table; any
                // model number not listed shows "Unknown" in all three.
                switch (modBus.DeviceModelNumber)
                {
                    case 101:
                        Stator = "PCB500022-02";
                        VFD = "10HP-GEN 2";
                        FrameSize = "205";
                        break;

                    case 102:
                        Stator = "PCB500022-08";
                        VFD = "10HP-GEN 2";
                        FrameSize = "205";
                        break;

                    case 103:
                        Stator = "PCB500035-02";
                        VFD = "10HP-GEN 2";
                        FrameSize = "180";
                        break;

                    case 104:
                        Stator = "PCB500024-02";
                        VFD = "10HP-GEN 2";
                        FrameSize = "180";
                        break;

                    case 105:
                        Stator = "PCB500081-01";
                        VFD = "7.5HP-GEN 2";
                        FrameSize = "150";
                        break;

                    case 106:
                        Stator = "PCB500078-10";
                        VFD = "7.5HP-GEN 2";
                        FrameSize = "150";
                        break;

                    case 107:
                        Stator = "PCB500034-03";
                        VFD = "15HP-GEN 2";
                        FrameSize = "205";
                        break;

                    case 108:
                        Stator = "PCB500033-02";
                        VFD = "15HP-GEN 2";
                        FrameSize = "205";
                        break;

                    case 110:
                        Stator = "PCB500024-06";
                        VFD = "15HP-GEN 2";
                        FrameSize = "180";
                        break;

                    default:
                        Stator = "Unknown";
                        VFD = "Unknown";
                        FrameSize = "Unknown";
                        break;
                }
            }

            MotorType = modBus.MotorType.ToString();
            ParameterTableVersion = modBus.DeviceParameterTableVersion.ToString();
            FSFRevision = modBus.FactorySettingsRevision.ToString();

            // Each of the three registers is printed as hex, padded to four digits and split by a
            // dash after two: 0x1A2 gives "1A2", then "01A2", then "01-A2", and the three results
            // are joined with dashes into six groups.
            MACAddress = PadZeroes(modBus.MACAddress1.ToString("X"), 4).Insert(2, "-") + "-" +
                         PadZeroes(modBus.MACAddress2.ToString("X"), 4).Insert(2, "-") + "-" +
                         PadZeroes(modBus.MACAddress3.ToString("X"), 4).Insert(2, "-");

            HardwareIDWord = modBus.HardwareIDWord.ToString();
            HardwareIDINV = modBus.HardwareIDINV.ToString();
            HardwareIDVFD = modBus.HardwareIDVFD.ToString();
            HardwareIDCIM = modBus.HardwareIDCIM.ToString();
        }

        /// <summary>
        ///     Left-pad the string to the given width (total) using the '0' character.
        /// </summary>
        public static string PadZeroes(string s, int width)
        {
            // Returns the input unchanged when it is null or already at least width long, so a
            // longer string is never cut: PadZeroes("12345", 3) returns "12345".
            if (s == null || width <= s.Length)
            {
                return s;
            }
            // PadLeft pads with spaces and Replace turns them into '0', e.g. "7" with width 3
            // gives "  7" and then "007"; any space already inside s also becomes '0'.
            return s.PadLeft(width).Replace(" ", "0");
        }
    }
}
