/*
 * Turns raw analog and digital I/O register values read from the drive into the text labels the
 * configuration tab shows. Each *InputSources array is a lookup table indexed by the register
 * value, and FillAnalogDigitalOutput copies the matching entry into the bound string property.
 * Digital inputs and outputs have two tables each, and a firmware compatibility check on the
 * device's CIM version picks either the GEN41 tables or the default ones for every DI and DO at
 * once. The AI1 minimum and maximum settings are shown as their numbers rather than looked up.
 */
using MotorControl.Commons.Shared;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Commons.ViewModels.Tabs
{
    public class AnalogDigitalConfigViewModel : BaseViewModel
    {
        #region Input and Output Function Types

        /// <summary>
        /// Array position is the register value: AI1Function 0 shows "Speed" and 1 shows
        /// "Interlock", so reordering or inserting entries changes what every stored value
        /// displays.
        /// </summary>
        public string[] AI1FunctionInputSources { get; } =
        {
            "Speed",
            "Interlock"
        };

        /// <summary>
        /// Two entries, so only AI1Type values 0 and 1 produce a label.
        /// </summary>
        public string[] AI1TypeInputSources { get; } =
        {
            "Voltage",
            "Current"
        };

        /// <summary>
        /// Five entries, so AO1Function values 0 to 4 map to a label; any other value leaves
        /// AO1Function unchanged.
        /// </summary>
        public string[] AO1FunctionInputSources { get; } =
        {
            "Speed",
            "Torque",
            "Power",
            "Current",
            "Voltage (10V)"
        };

        public string[] AO1TypeInputSources { get; } =
        {
            "Voltage",
            "Current"
        };

        /// <summary>
        /// Default digital input table; the four DI tables are identical and each is indexed only
        /// by its own input's register.
        /// </summary>
        public string[] DI1FunctionInputSources { get; } =
        {
            "None",
            "Run",
            "Direction",
            "Clear Fault",
            "Constant Speed",
            "Enable Foldback",
            "Motor Disable"
        };

        public string[] DI2FunctionInputSources { get; } =
        {
            "None",
            "Run",
            "Direction",
            "Clear Fault",
            "Constant Speed",
            "Enable Foldback",
            "Motor Disable"
        };

        public string[] DI3FunctionInputSources { get; } =
        {
            "None",
            "Run",
            "Direction",
            "Clear Fault",
            "Constant Speed",
            "Enable Foldback",
            "Motor Disable"
        };

        public string[] DI4FunctionInputSources { get; } =
        {
            "None",
            "Run",
            "Direction",
            "Clear Fault",
            "Constant Speed",
            "Enable Foldback",
            "Motor Disable"
        };

        /// <summary>
        /// GEN41 digital input table: the first five entries match the default table, but index 5
        /// reads "Interlock" instead of "Enable Foldback" and index 6 "Speed Override" instead of
        /// "Motor Disable".
        /// </summary>
        public string[] DI1FunctionGEN41InputSources { get; } =
        {
            "None",
            "Run",
            "Direction",
            "Clear Fault",
            "Constant Speed",
            "Interlock",
            "Speed Override"
        };

        public string[] DI2FunctionGEN41InputSources { get; } =
        {
            "None",
            "Run",
            "Direction",
            "Clear Fault",
            "Constant Speed",
            "Interlock",
            "Speed Override"
        };

        public string[] DI3FunctionGEN41InputSources { get; } =
        {
            "None",
            "Run",
            "Direction",
            "Clear Fault",
            "Constant Speed",
            "Interlock",
            "Speed Override"
        };

        public string[] DI4FunctionGEN41InputSources { get; } =
        {
            "None",
            "Run",
            "Direction",
            "Clear Fault",
            "Constant Speed",
            "Interlock",
            "Speed Override"
        };

        /// <summary>
        /// Default digital output table; only index 4 differs from the GEN41 version, "Warning"
        /// here against "Interlock" there.
        /// </summary>
        public string[] DO1FunctionInputSources { get; } =
        {
            "None",
            "Active",
            "Fault",
            "At Range",
            "Warning",
            "Speed Override"
        };

        public string[] DO2FunctionInputSources { get; } =
        {
            "None",
            "Active",
            "Fault",
            "At Range",
            "Warning",
            "Speed Override"
        };

        public string[] DO1FunctionGEN41InputSources { get; } =
        {
            "None",
            "Active",
            "Fault",
            "At Range",
            "Interlock",
            "Speed Override"
        };

        public string[] DO2FunctionGEN41InputSources { get; } =
        {
            "None",
            "Active",
            "Fault",
            "At Range",
            "Interlock",
            "Speed Override"
        };

        #endregion

        #region Analog/Digital Property Members

        /// <summary>
        /// Backing fields for the bound labels; they stay null until FillAnalogDigitalOutput finds
        /// an in-range register value for them.
        /// </summary>
        private string _aI1Function;
        private string _aI1MinSetting;
        private string _aI1MaxSetting;
        private string _aI1Type;
        private string _aO1Function;
        private string _aO1Type;

        private string _dI1Function;
        private string _dI2Function;
        private string _dI3Function;
        private string _dI4Function;
        private string _dO1Function;
        private string _dO2Function;

        /// <summary>
        ///     AI1 Function Input Sources
        /// </summary>
        public string AI1Function
        {
            get => _aI1Function;
            set => SetPropertyValue(ref _aI1Function, value);
        }

        /// <summary>
        /// Holds the AI1 minimum as text produced by ToString, not a label taken from a table.
        /// </summary>
        public string AI1MinSetting
        {
            get => _aI1MinSetting;
            set => SetPropertyValue(ref _aI1MinSetting, value);
        }

        public string AI1MaxSetting
        {
            get => _aI1MaxSetting;
            set => SetPropertyValue(ref _aI1MaxSetting, value);
        }

        /// <summary>
        ///     AI Type Input Sources
        /// </summary>
        public string AI1Type
        {
            get => _aI1Type;
            set => SetPropertyValue(ref _aI1Type, value);
        }

        /// <summary>
        ///     AO1 Function Input Sources
        /// </summary>
        public string AO1Function
        {
            get => _aO1Function;
            set => SetPropertyValue(ref _aO1Function, value);
        }

        /// <summary>
        ///     AO Type Input Sources
        /// </summary>
        public string AO1Type
        {
            get => _aO1Type;
            set => SetPropertyValue(ref _aO1Type, value);
        }

        /// <summary>
        ///     DI1 Function Input Sources
        /// </summary>
        public string DI1Function
        {
            get => _dI1Function;
            set => SetPropertyValue(ref _dI1Function, value);
        }

        public string DI2Function
        {
            get => _dI2Function;
            set => SetPropertyValue(ref _dI2Function, value);
        }

        public string DI3Function
        {
            get => _dI3Function;
            set => SetPropertyValue(ref _dI3Function, value);
        }

        public string DI4Function
        {
            get => _dI4Function;
            set => SetPropertyValue(ref _dI4Function, value);
        }

        /// <summary>
        ///     DO1 Function Input Sources
        /// </summary>
        public string DO1Function
        {
            get => _dO1Function;
            set => SetPropertyValue(ref _dO1Function, value);
        }

        public string DO2Function
        {
            get => _dO2Function;
            set => SetPropertyValue(ref _dO2Function, value);
        }

        #endregion

        /// <summary>
        /// Fills every label from one register snapshot and can be called repeatedly; each call
        /// overwrites only the properties whose register value is in range.
        /// </summary>
        public void FillAnalogDigitalOutput(IModBusRegisters modBus)
        {
            // The bounds check guards the array index: a negative or too-large value, e.g.
            // AI1Function 2 against the two-entry table, skips the assignment so the previous
            // label stays on screen instead of an IndexOutOfRangeException being thrown.
            if (modBus.AI1Function >= 0 && modBus.AI1Function < AI1FunctionInputSources.Length)
            {
                AI1Function = AI1FunctionInputSources[modBus.AI1Function];
            }

            // Shown as plain numbers; no range check is needed because nothing is indexed.
            AI1MinSetting = modBus.AI1MinSetting.ToString();
            AI1MaxSetting = modBus.AI1MaxSetting.ToString();

            if (modBus.AI1Type >= 0 && modBus.AI1Type < AI1TypeInputSources.Length)
            {
                AI1Type = AI1TypeInputSources[modBus.AI1Type];
            }

            if (modBus.AO1Function >= 0 && modBus.AO1Function < AO1FunctionInputSources.Length)
            {
                AO1Function = AO1FunctionInputSources[modBus.AO1Function];
            }

            if (modBus.AO1Type >= 0 && modBus.AO1Type < AO1TypeInputSources.Length)
            {
                AO1Type = AO1TypeInputSources[modBus.AO1Type];
            }

            // One check selects the table set for all six DI and DO properties, so within a call
            // every DI and DO label comes from the same set. Example: DI1Function 5 shows
            // "Interlock" when the check is true and "Enable Foldback" when it is false.
            if (Compatibility.CheckCIMCompatibility(
                modBus.DeviceFWVersionCimMajor,
                modBus.DeviceFWVersionCimMinor,
                Globals.Gen41CIMMajor,
                Globals.Gen41CIMMinor,
                modBus.DeviceFWVersionCimBuild))
            {
                // Each bound uses the GEN41 table's own length, seven entries for inputs and six
                // for outputs.
                if (modBus.DI1Function >= 0 && modBus.DI1Function < DI1FunctionGEN41InputSources.Length)
                {
                    DI1Function = DI1FunctionGEN41InputSources[modBus.DI1Function];
                }

                if (modBus.DI2Function >= 0 && modBus.DI2Function < DI2FunctionGEN41InputSources.Length)
                {
                    DI2Function = DI2FunctionGEN41InputSources[modBus.DI2Function];
                }

                if (modBus.DI3Function >= 0 && modBus.DI3Function < DI3FunctionGEN41InputSources.Length)
                {
                    DI3Function = DI3FunctionGEN41InputSources[modBus.DI3Function];
                }

                if (modBus.DI4Function >= 0 && modBus.DI4Function < DI4FunctionGEN41InputSources.Length)
                {
                    DI4Function = DI4FunctionGEN41InputSources[modBus.DI4Function];
                }

                if (modBus.DO1Function >= 0 && modBus.DO1Function < DO1FunctionGEN41InputSources.Length)
                {
                    DO1Function = DO1FunctionGEN41InputSources[modBus.DO1Function];
                }

                if (modBus.DO2Function >= 0 && modBus.DO2Function < DO2FunctionGEN41InputSources.Length)
                {
                    DO2Function = DO2FunctionGEN41InputSources[modBus.DO2Function];
                }
            }
            else
            {
                // Same indexing against the default tables; here DO1Function 4 shows "Warning".
                if (modBus.DI1Function >= 0 && modBus.DI1Function < DI1FunctionInputSources.Length)
                {
                    DI1Function = DI1FunctionInputSources[modBus.DI1Function];
                }

                if (modBus.DI2Function >= 0 && modBus.DI2Function < DI2FunctionInputSources.Length)
                {
                    DI2Function = DI2FunctionInputSources[modBus.DI2Function];
                }

                if (modBus.DI3Function >= 0 && modBus.DI3Function < DI3FunctionInputSources.Length)
                {
                    DI3Function = DI3FunctionInputSources[modBus.DI3Function];
                }

                if (modBus.DI4Function >= 0 && modBus.DI4Function < DI4FunctionInputSources.Length)
                {
                    DI4Function = DI4FunctionInputSources[modBus.DI4Function];
                }

                if (modBus.DO1Function >= 0 && modBus.DO1Function < DO1FunctionInputSources.Length)
                {
                    DO1Function = DO1FunctionInputSources[modBus.DO1Function];
                }

                if (modBus.DO2Function >= 0 && modBus.DO2Function < DO2FunctionInputSources.Length)
                {
                    DO2Function = DO2FunctionInputSources[modBus.DO2Function];
                }
            }
        }
    }
}
