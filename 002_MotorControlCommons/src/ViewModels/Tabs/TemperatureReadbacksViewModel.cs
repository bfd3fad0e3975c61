/*
 * Converts one snapshot of fourteen temperature registers and their label codes into display
 * strings. FillTemperatureOutput writes each reading as plain text to its TempN property. It picks
 * each label from the fixed TemperatureLabel table using the code in the matching label register.
 * When that code falls outside the table, it uses a generic "TempN (°C)" name instead. The class
 * keeps no other state, so every refresh must pass the registers in again.
 */
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Commons.Shared;

namespace MotorControl.Commons.ViewModels.Tabs
{
    /// <summary>
    /// Derives from BaseViewModel so each setter can go through SetPropertyValue. The view pairs
    /// readings and labels by their number.
    /// </summary>
    public class TemperatureReadbacksViewModel : BaseViewModel
    {
        #region Members

        /// <summary>
        /// Formatted readings for sensors 1 to 14. Each is null until the first
        /// FillTemperatureOutput call.
        /// </summary>
        private string _temp1;
        private string _temp2;
        private string _temp3;
        private string _temp4;
        private string _temp5;
        private string _temp6;
        private string _temp7;
        private string _temp8;
        private string _temp9;
        private string _temp10;
        private string _temp11;
        private string _temp12;
        private string _temp13;
        private string _temp14;

        /// <summary>
        /// Display names paired by number with the readings above. After a fill, each is either a
        /// table entry or the generic fallback, so none is null or empty.
        /// </summary>
        private string _temp1Label;
        private string _temp2Label;
        private string _temp3Label;
        private string _temp4Label;
        private string _temp5Label;
        private string _temp6Label;
        private string _temp7Label;
        private string _temp8Label;
        private string _temp9Label;
        private string _temp10Label;
        private string _temp11Label;
        private string _temp12Label;
        private string _temp13Label;
        private string _temp14Label;

        #endregion

        #region Constructor

        /// <summary>
        /// Nothing to set up: all text starts null, and the label table is filled by its property
        /// initializer.
        /// </summary>
        public TemperatureReadbacksViewModel()

        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// One reading property per sensor. Each setter passes its backing field and its own name,
        /// so when a sensor is added by copying a property, the field and the nameof argument must
        /// be changed together.
        /// </summary>
        public string Temp1
        {
            get { return _temp1; }
            set { SetPropertyValue(ref _temp1, value, nameof(Temp1)); }
        }

        public string Temp2
        {
            get { return _temp2; }
            set { SetPropertyValue(ref _temp2, value, nameof(Temp2)); }
        }

        public string Temp3
        {
            get { return _temp3; }
            set { SetPropertyValue(ref _temp3, value, nameof(Temp3)); }
        }

        public string Temp4
        {
            get { return _temp4; }
            set { SetPropertyValue(ref _temp4, value, nameof(Temp4)); }
        }

        public string Temp5
        {
            get { return _temp5; }
            set { SetPropertyValue(ref _temp5, value, nameof(Temp5)); }
        }

        public string Temp6
        {
            get { return _temp6; }
            set { SetPropertyValue(ref _temp6, value, nameof(Temp6)); }
        }

        public string Temp7
        {
            get { return _temp7; }
            set { SetPropertyValue(ref _temp7, value, nameof(Temp7)); }
        }

        public string Temp8
        {
            get { return _temp8; }
            set { SetPropertyValue(ref _temp8, value, nameof(Temp8)); }
        }

        public string Temp9
        {
            get { return _temp9; }
            set { SetPropertyValue(ref _temp9, value, nameof(Temp9)); }
        }

        public string Temp10
        {
            get { return _temp10; }
            set { SetPropertyValue(ref _temp10, value, nameof(Temp10)); }
        }

        public string Temp11
        {
            get { return _temp11; }
            set { SetPropertyValue(ref _temp11, value, nameof(Temp11)); }
        }

        public string Temp12
        {
            get { return _temp12; }
            set { SetPropertyValue(ref _temp12, value, nameof(Temp12)); }
        }


        public string Temp13
        {
            get { return _temp13; }
            set { SetPropertyValue(ref _temp13, value, nameof(Temp13)); }
        }

        public string Temp14
        {
            get { return _temp14; }
            set { SetPropertyValue(ref _temp14, value, nameof(Temp14)); }
        }

        /// <summary>
        /// Label properties follow the same pattern. FillTemperatureOutput is the only writer of
        /// them in this class.
        /// </summary>
        public string Temp1Label
        {
            get { return _temp1Label; }
            set { SetPropertyValue(ref _temp1Label, value, nameof(Temp1Label)); }
        }

        public string Temp2Label
        {
            get { return _temp2Label; }
            set { SetPropertyValue(ref _temp2Label, value, nameof(Temp2Label)); }
        }

        public string Temp3Label
        {
            get { return _temp3Label; }
            set { SetPropertyValue(ref _temp3Label, value, nameof(Temp3Label)); }
        }

        public string Temp4Label
        {
            get { return _temp4Label; }
            set { SetPropertyValue(ref _temp4Label, value, nameof(Temp4Label)); }
        }

        public string Temp5Label
        {
            get { return _temp5Label; }
            set { SetPropertyValue(ref _temp5Label, value, nameof(Temp5Label)); }
        }

        public string Temp6Label
        {
            get { return _temp6Label; }
            set { SetPropertyValue(ref _temp6Label, value, nameof(Temp6Label)); }
        }

        public string Temp7Label
        {
            get { return _temp7Label; }
            set { SetPropertyValue(ref _temp7Label, value, nameof(Temp7Label)); }
        }

        public string Temp8Label
        {
            get { return _temp8Label; }
            set { SetPropertyValue(ref _temp8Label, value, nameof(Temp8Label)); }
        }

        public string Temp9Label
        {
            get { return _temp9Label; }
            set { SetPropertyValue(ref _temp9Label, value, nameof(Temp9Label)); }
        }

        public string Temp10Label
        {
            get { return _temp10Label; }
            set { SetPropertyValue(ref _temp10Label, value, nameof(Temp10Label)); }
        }

        public string Temp11Label
        {
            get { return _temp11Label; }
            set { SetPropertyValue(ref _temp11Label, value, nameof(Temp11Label)); }
        }

        public string Temp12Label
        {
            get { return _temp12Label; }
            set { SetPropertyValue(ref _temp12Label, value, nameof(Temp12Label)); }
        }


        public string Temp13Label
        {
            get { return _temp13Label; }
            set { SetPropertyValue(ref _temp13Label, value, nameof(Temp13Label)); }
        }

        public string Temp14Label
        {
            get { return _temp14Label; }
            set { SetPropertyValue(ref _temp14Label, value, nameof(Temp14Label)); }
        }


        /// <summary>
        /// Label table indexed by the code a label register holds. It has 15 entries, so valid
        /// codes run from 0 to 14. Example: code 2 selects "Stator Temp Avg (°C)", and code 0
        /// selects the unused-sensor entry. Every check compares against Length, so adding an entry
        /// at the end widens the valid range automatically. Inserting an entry in the middle shifts
        /// the meaning of every later code.
        /// </summary>
        public string[] TemperatureLabel { get; } =
        {
            "Unused Temp Sensor (°C)",
            "Stator Temp RTD (°C)",
            "Stator Temp Avg (°C)",
            "Stator Therm 1 Temp (°C)",
            "Stator Therm 2 Temp (°C)",
            "Spare Temp 1 (°C)",
            "Spare Temp 2 (°C)",
            "Spare Temp 3(°C)",
            "Spare Temp 4 (°C)",
            "Inverter Board Temp (°C)",
            "Heat Sink Temp (°C)",
            "Rectifier Temp (°C)",
            "CIM Board Temp (°C)",
            "CIM Therm Temp (°C)",
            "CIM RTD Temp (°C)",
        };

        #endregion

        #region Functions

        /// <summary>
        /// Writes all readings first, then resolves each label on its own, so one out-of-range code
        /// affects only its own label. Readings get no padding or fixed decimals, unlike the
        /// parameter monitor, so they appear exactly as their register type prints them.
        /// </summary>
        public void FillTemperatureOutput(IModBusRegisters modBus)
        {
                // If a reading is a fractional type, the current culture decides the decimal
                // separator.
                Temp1 = modBus.Temperature1.ToString();
                Temp2 = modBus.Temperature2.ToString();
                Temp3 = modBus.Temperature3.ToString();
                Temp4 = modBus.Temperature4.ToString();
                Temp5 = modBus.Temperature5.ToString();
                Temp6 = modBus.Temperature6.ToString();
                Temp7 = modBus.Temperature7.ToString();
                Temp8 = modBus.Temperature8.ToString();
                Temp9 = modBus.Temperature9.ToString();
                Temp10 = modBus.Temperature10.ToString();
                Temp11 = modBus.Temperature11.ToString();
                Temp12 = modBus.Temperature12.ToString();
                Temp13 = modBus.Temperature13.ToString();
                Temp14 = modBus.Temperature14.ToString();

                // The code must be at least zero and below the table length. Example: codes 0 and
                // 14 are used as indices, while 15 or -1 fall back to "Temp1 (°C)" instead of
                // throwing IndexOutOfRangeException.
                if (modBus.TemperatureLabel1 < 0 || modBus.TemperatureLabel1 >= TemperatureLabel.Length)
                {
                    Temp1Label = "Temp1 (°C)";
                }
                else
                {
                    // Direct lookup. The guard above ensures the index is within the array.
                    Temp1Label = TemperatureLabel [modBus.TemperatureLabel1];
                }

                // Same check and fallback for sensor 2. Each fallback names its own sensor number,
                // so the view can still tell the sensors apart when their codes are invalid.
                if (modBus.TemperatureLabel2 < 0 || modBus.TemperatureLabel2 >= TemperatureLabel.Length)
                {
                    Temp2Label = "Temp2 (°C)";
                }
                else
                {
                Temp2Label = TemperatureLabel [modBus.TemperatureLabel2];
                }

                if (modBus.TemperatureLabel3 < 0 || modBus.TemperatureLabel3 >= TemperatureLabel.Length)
                {
                    Temp3Label = "Temp3 (°C)";
                }
                else
                {
                    Temp3Label = TemperatureLabel [modBus.TemperatureLabel3];
                }

                if (modBus.TemperatureLabel4 < 0 || modBus.TemperatureLabel4 >= TemperatureLabel.Length)
                {
                    Temp4Label = "Temp4 (°C)";
                }
                else
                {
                    Temp4Label = TemperatureLabel[modBus.TemperatureLabel4];
                }

                // The check tests for a negative code, so a register that reports a negative label
                // code falls back to the generic name for that sensor, not to any table entry.
                if (modBus.TemperatureLabel5 < 0 || modBus.TemperatureLabel5 >= TemperatureLabel.Length)
                {
                    Temp5Label = "Temp5 (°C)";
                }
                else
                {
                    Temp5Label = TemperatureLabel [modBus.TemperatureLabel5];
                }

                if (modBus.TemperatureLabel6 < 0 || modBus.TemperatureLabel6 >= TemperatureLabel.Length)
                {
                    Temp6Label = "Temp6 (°C)";
                }
                else
                {
                    Temp6Label = TemperatureLabel [modBus.TemperatureLabel6];
                }

                if (modBus.TemperatureLabel7 < 0 || modBus.TemperatureLabel7 >= TemperatureLabel.Length)
                {
                    Temp7Label = "Temp7 (°C)";
                }
                else
                {
                    Temp7Label = TemperatureLabel [modBus.TemperatureLabel7];
                }

                if (modBus.TemperatureLabel8 < 0 || modBus.TemperatureLabel8 >= TemperatureLabel.Length)
                {
                    Temp8Label = "Temp8 (°C)";
                }
                else
                {
                    Temp8Label = TemperatureLabel [modBus.TemperatureLabel8];
                }

                if (modBus.TemperatureLabel9 < 0 || modBus.TemperatureLabel9 >= TemperatureLabel.Length)
                {
                    Temp9Label = "Temp9 (°C)";
                }
                else
                {
                    Temp9Label = TemperatureLabel [modBus.TemperatureLabel9];
                }

                // Two-digit sensors follow the same rule. For example, an invalid code here yields
                // "Temp10 (°C)".
                if (modBus.TemperatureLabel10 < 0 || modBus.TemperatureLabel10 >= TemperatureLabel.Length)
                {
                    Temp10Label = "Temp10 (°C)";
                }
                else
                {
                    Temp10Label = TemperatureLabel [modBus.TemperatureLabel10];
                }

                if (modBus.TemperatureLabel11 < 0 || modBus.TemperatureLabel11 >= TemperatureLabel.Length)
                {
                    Temp11Label = "Temp11 (°C)";
                }
                else
                {
                    Temp11Label = TemperatureLabel [modBus.TemperatureLabel11];
                }

                if (modBus.TemperatureLabel12 < 0 || modBus.TemperatureLabel12 >= TemperatureLabel.Length)
                {
                    Temp12Label = "Temp12 (°C)";
                }
                else
                {
                    Temp12Label = TemperatureLabel [modBus.TemperatureLabel12];
                }

                if (modBus.TemperatureLabel13 < 0 || modBus.TemperatureLabel13 >= TemperatureLabel.Length)
                {
                    Temp13Label = "Temp13 (°C)";
                }
                else
                {
                    Temp13Label = TemperatureLabel [modBus.TemperatureLabel13];
                }

                // Last sensor. The table holds one more entry than there are sensors, so any of
                // the fifteen labels can be assigned to any of the fourteen slots, and duplicate
                // codes simply give two slots the same label.
                if (modBus.TemperatureLabel14 < 0 || modBus.TemperatureLabel14 >= TemperatureLabel.Length)
                {
                    Temp14Label = "Temp14 (°C)";
                }
                else
                {
                    Temp14Label = TemperatureLabel [modBus.TemperatureLabel14];
                }
        }

        #endregion
    }
}
