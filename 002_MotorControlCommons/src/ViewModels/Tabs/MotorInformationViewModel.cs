/*
 * Turns one set of Modbus register values into display strings for the motor information tab:
 * serial number, voltage, rated speed, inverter and CIM firmware versions and a catalog number.
 * Each UpdateData call overwrites every property through the base setter, and PadZeroes produces
 * the fixed-width numeric fields.
 */
using MotorControl.Commons.Shared;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ModBus;
using System;
using System.Linq;

namespace MotorControl.Commons.ViewModels.Tabs
{
    public class MotorInformationViewModel: BaseViewModel
    {
        private string _motorSerialNo;

        public string MotorSerialNo
        {
            get => _motorSerialNo;
            set => SetPropertyValue(ref _motorSerialNo, value);
        }

        private string _voltage;
        public string Voltage
        {
            get => _voltage;
            set => SetPropertyValue(ref _voltage, value);
        }

        private string _motorRatedSpeed;

        public string MotorRatedSpeed
        {
            get => _motorRatedSpeed;
            set => SetPropertyValue(ref _motorRatedSpeed, value);
        }

        private string _inverterVersion;
        public string InverterVersion
        {
            get => _inverterVersion;
            set => SetPropertyValue(ref _inverterVersion, value);
        }

        private string _inverterBuild;
        public string InverterBuild
        {
            get => _inverterBuild;
            set => SetPropertyValue(ref _inverterBuild, value);
        }

        private string _cimVersion;
        public string CIMVersion
        {
            get => _cimVersion;
            set => SetPropertyValue(ref _cimVersion, value);
        }

        private string _cimBuild;

        public string CIMBuild
        {
            get => _cimBuild;
            set => SetPropertyValue(ref _cimBuild, value);
        }

        private string _catalogNumber;

        public string CatalogNumber
        {
            get => _catalogNumber;
            set => SetPropertyValue(ref _catalogNumber, value);
        }

        public MotorInformationViewModel()
        {
        }

        /// <summary>
        /// Same serial rule as the chart tab: a passing CIM firmware check uses seven GEN4 parts,
        /// otherwise four GEN2 parts, and any part equal to INVALID makes the whole number INVALID.
        /// </summary>
        public void UpdateData(IModBusRegisters modBus)
        {
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, Globals.Gen4CIMMajor, Globals.Gen4CIMMinor, modBus.DeviceFWVersionCimBuild))
            {
                if (modBus.DeviceGEN4SerialNumber1 == "INVALID" || modBus.DeviceGEN4SerialNumber2 == "INVALID" || modBus.DeviceGEN4SerialNumber3 == "INVALID" ||
                    modBus.DeviceGEN4SerialNumber4 == "INVALID" || modBus.DeviceGEN4SerialNumber5 == "INVALID" || modBus.DeviceGEN4SerialNumber6 == "INVALID" ||
                    modBus.DeviceGEN4SerialNumber7 == "INVALID")
                {
                    MotorSerialNo = "INVALID";
                }
                else
                {
                    MotorSerialNo = modBus.DeviceGEN4SerialNumber1 + modBus.DeviceGEN4SerialNumber2 + modBus.DeviceGEN4SerialNumber3 +
                                modBus.DeviceGEN4SerialNumber4 + modBus.DeviceGEN4SerialNumber5 + modBus.DeviceGEN4SerialNumber6 +
                                modBus.DeviceGEN4SerialNumber7;
                }
            }
            else
            {
                if (modBus.DeviceGEN2SerialNumber1 == "INVALID" || modBus.DeviceGEN2SerialNumber2 == "INVALID" || modBus.DeviceGEN2SerialNumber3 == "INVALID" ||
                    modBus.DeviceGEN2SerialNumber4 == "INVALID")
                {
                    MotorSerialNo = "INVALID";
                }
                else
                {
                    MotorSerialNo = modBus.DeviceGEN2SerialNumber1 + modBus.DeviceGEN2SerialNumber2 + modBus.DeviceGEN2SerialNumber3 + modBus.DeviceGEN2SerialNumber4;
                }
            }
            Voltage = modBus.DeviceVoltage.ToString();
            MotorRatedSpeed = modBus.MotorRatedSpeed.ToString();

            // The build is appended, zero-padded to five digits, only when positive: major 2,
            // minor 1, build 37 gives "2.1.00037", while build 0 gives "2.1". The CIM version
            // follows the same rule.
            if (modBus.DeviceFWVersionInvBuild > 0)
            {
                InverterVersion = $"{modBus.DeviceFWVersionInvMajor}.{modBus.DeviceFWVersionInvMinor}." + PadZeroes(modBus.DeviceFWVersionInvBuild.ToString(), 5);
            }
            else
            {
                InverterVersion = $"{modBus.DeviceFWVersionInvMajor}.{modBus.DeviceFWVersionInvMinor}";
            }

            if (modBus.DeviceFWVersionCimBuild > 0)
            {
                CIMVersion = $"{modBus.DeviceFWVersionCimMajor}.{modBus.DeviceFWVersionCimMinor}." + PadZeroes(modBus.DeviceFWVersionCimBuild.ToString(), 5);
            }
            else
            {
                CIMVersion = $"{modBus.DeviceFWVersionCimMajor}.{modBus.DeviceFWVersionCimMinor}";
            }
            InverterBuild = modBus.DeviceFWVersionInvBuild.ToString();
            CIMBuild = modBus.DeviceFWVersionCimBuild.ToString();
            // Frame size is padded to three digits and its first two are kept, so 215 gives 21 and
            // 7 gives 00; horsepower and speed are padded to four. Frame 215, 10 hp, 1800 rpm and
            // 480 V give "AE21-0010-1800-480".
            var frameDigits = PadZeroes(modBus.DeviceFrameSize.ToString(), 3);
            //builds the catalog number from frame size, horsepower, rated speed and voltage.
            this.CatalogNumber = "AE" + frameDigits.Substring(0, 2) + "-" + PadZeroes(modBus.DeviceHorsepower.ToString(), 4) 
                + "-" + PadZeroes(modBus.MotorRatedSpeed.ToString(), 4) + "-" + modBus.DeviceVoltage.ToString();
        }

        /// <summary>
        /// Returns null, or a string already at least width long, unchanged, so longer values are
        /// never cut. Otherwise it left-pads with spaces and turns every space into 0, e.g. ("37",
        /// 5) gives "00037"; spaces inside s also become zeros.
        /// </summary>
        public static string PadZeroes(string s, int width)
        {
            if (s == null || width <= s.Length)
                return s;

            return s.PadLeft(width).Replace(" ", "0");
        }
    }
}
