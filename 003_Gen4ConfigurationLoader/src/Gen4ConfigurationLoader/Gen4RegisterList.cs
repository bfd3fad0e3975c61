/*
 * Builds one shared static list of Modbus register descriptions, each holding a register number, a
 * display label, a value and a Valid flag. SetupFactorySettngsFileRegisters appends the entries in
 * a fixed order, and Gen4FactorySettingsFile later overwrites Value and Valid for entries whose
 * number matches a file address. Most entries start with Valid false; the first entry and the last
 * three carry values set in code with Valid already true. The numbers 8801, 8701, 9001 and 8834
 * each appear twice, so a lookup by number alone can hit more than one entry.
 */
using System;
using System.Collections.Generic;

namespace Gen4ConfigurationLoader
{
    class Gen4RegisterList
    {
        /// <summary>
        /// These are public mutable statics whose int values are copied into each MbRegister when
        /// it is built. A change made before SetupFactorySettngsFileRegisters runs therefore alters
        /// the password entries, while a change made afterwards does not.
        /// </summary>
        public static int PasswordLevel0 = 1990;
        public static int PasswordLevel1 = 13;
        public static int PasswordLevel2 = -8531;
        public static int PasswordLevel3 = -16657;
        public static int PasswordLevel4 = -13570;

        /// <summary>
        /// The list is shared by reference: Gen4FactorySettingsFile keeps this same instance, so
        /// imports change these entries in place. It stays empty until the setup method runs.
        /// </summary>
        public static List<MbRegister> FactorySettingsFileRegisterList = new List<MbRegister>();

        /// <summary>
        /// Each call appends the whole set again. Nothing clears the list first, so calling it
        /// twice doubles every entry and each file address then matches two entries.
        /// </summary>
        public static void SetupFactorySettngsFileRegisters()
        {
            // The opening password entry for 8801 uses PasswordLevel1 with Valid true, so it
            // counts as set without any file value. A file line for 8801 would overwrite both this
            // entry and the closing password entry.
            FactorySettingsFileRegisterList.Add(new MbRegister(8801, "Password", PasswordLevel1, true));
            //Motor
            FactorySettingsFileRegisterList.Add(new MbRegister(8834, "Motor Rated Speed", 0, false));
            //Motor Ratings
            FactorySettingsFileRegisterList.Add(new MbRegister(1104, "Motor Model Maximum Speed", 0, false));
            // Model and type speed limits default to 0 with Valid false. They become valid only
            // when the file supplies address 1103, 1104, 1114 or 1115.
            FactorySettingsFileRegisterList.Add(new MbRegister(1103, "Motor Model Minimum Speed", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1115, "Motor Type Maximum Speed", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1114, "Motor Type Minimum Speed", 0, false));
            //Motor User Limits
            FactorySettingsFileRegisterList.Add(new MbRegister(1102, "Motor User Maximum Speed", 1225, false));
            // These defaults (1225 and 100) still read as not loaded because Valid is false. For
            // example, a file pair mapping to 1102 replaces 1225 with the file value and sets
            // Valid true.
            FactorySettingsFileRegisterList.Add(new MbRegister(1101, "Motor User Minimum Speed", 100, false));

            //Motor Setup
            FactorySettingsFileRegisterList.Add(new MbRegister(1002, "Initial Motor Direction", 0, false));
            // Numbers in this block run 1002–1003 and then 1105–1116, with 1114 and 1115 already
            // listed above. The list is not sorted by number, so list order, not register number,
            // decides iteration order.
            FactorySettingsFileRegisterList.Add(new MbRegister(1003, "Motor Speed", 100, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1105, "Acceleration Ramp Duration", 45, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1106, "Deceleration Ramp Duration", 45, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1107, "Skip Speed 1", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1108, "Skip Speed 2", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1109, "Skip Speed 3", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1110, "Skip Speed Bandwidth", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1111, "Direction Allowed", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1112, "Max Acceleration", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1113, "Max Deceleration", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1116, "Load Inertia", 0, false));

            //Application: Inputs
            FactorySettingsFileRegisterList.Add(new MbRegister(1201, "Control Mode", 1, false));
            // Defaults such as Control Mode 1 are only placeholders. The import assigns Value
            // without reading the old one, so a matching file address fully replaces them.
            FactorySettingsFileRegisterList.Add(new MbRegister(1202, "Speed Source", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1203, "Start Source", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1204, "Direction Source", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1205, "Fault Clear Source", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1206, "Emergency Stop Input Source", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1207, "Stop Function", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1208, "Enable Foldback", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1209, "Interlock Input Source", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(1210, "Override Input Source", 0, false));

            //Retries
            FactorySettingsFileRegisterList.Add(new MbRegister(1301, "Number of Fault Reset Attempts", 10, false));
            // The retry defaults 10 and 20 stay in Value with Valid false unless the file carries
            // addresses 1301 and 1302.
            FactorySettingsFileRegisterList.Add(new MbRegister(1302, "Fault Reset Delay", 20, false));

            //Analog In 1
            FactorySettingsFileRegisterList.Add(new MbRegister(2001, "AI1 Function", 0, false));
            // Analog input numbers skip 2004–2005 and 2007–2009. A file address in such a gap
            // updates no entry here and is otherwise ignored, apart from the three fields tracked
            // by the import.
            FactorySettingsFileRegisterList.Add(new MbRegister(2002, "AI1 Minimum Setting", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2003, "AI1 Maximum Setting", 100, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2006, "AI1 Type", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2010, "AI1 Open Max", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2011, "AI1 Open Speed", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2012, "AI1 Stop Min Setting", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2013, "AI1 Stop Max Setting", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2014, "AI1 Open Stop", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2015, "AI1 Open Timeout", 30, false));

            //Constant Speeds
            FactorySettingsFileRegisterList.Add(new MbRegister(2201, "Constant Speed 1", 100, false));
            // All five speed presets default to 100. The import replaces Value whole, so a file
            // value never combines with the default.
            FactorySettingsFileRegisterList.Add(new MbRegister(2202, "Constant Speed 2", 100, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2203, "Constant Speed 3", 100, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2204, "Constant Speed 4", 100, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2205, "Override Speed", 100, false));

            //Analog Out
            FactorySettingsFileRegisterList.Add(new MbRegister(2301, "AO1 Function", 0, false));
            // AO1 skips 2304, so a file pair for 2304 changes nothing in the list.
            FactorySettingsFileRegisterList.Add(new MbRegister(2302, "AO1 Scaling Minimum", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2303, "AO1 Scaling Maximum", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2305, "AO1 Type", 0, false));

            //Digital Out
            FactorySettingsFileRegisterList.Add(new MbRegister(2401, "DO1 Function", 1, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(2402, "DO2 Function", 2, false));

            //Temperature Protection
            FactorySettingsFileRegisterList.Add(new MbRegister(4031, "Enable Temperature Check Word", 0, false));

            // Fault limits 4032–4040 and warning limits 4041–4049 form two runs of nine in the
            // same sensor order. A sensor's warning number is therefore its fault number plus 9;
            // for example, Therm 1 goes from 4032 to 4041.
            FactorySettingsFileRegisterList.Add(new MbRegister(4032, "Therm 1 Temperature Fault Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4033, "Therm 2 Temperature Fault Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4034, "Therm 3 Temperature Fault Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4035, "Therm 4 Temperature Fault Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4036, "Therm 5 Temperature Fault Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4037, "Therm 6 Temperature Fault Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4038, "RTD Temperature Fault Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4039, "Stator Phase Temperature Fault Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4040, "Board Temperature Fault Limit", 0, false));

            FactorySettingsFileRegisterList.Add(new MbRegister(4041, "Therm 1 Temperature Warning Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4042, "Therm 2 Temperature Warning Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4043, "Therm 3 Temperature Warning Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4044, "Therm 4 Temperature Warning Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4045, "Therm 5 Temperature Warning Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4046, "Therm 6 Temperature Warning Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4047, "RTD Temperature Warning Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4048, "Stator Phase Temperature Warning Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4049, "Board Temperature Warning Limit", 0, false));

            //AFE
            FactorySettingsFileRegisterList.Add(new MbRegister(4611, "AFE Current Limit", 0, false));
            // AFE entries skip 4618–4620, leaving 4611–4617 and 4621–4627 as two contiguous runs
            // of seven.
            FactorySettingsFileRegisterList.Add(new MbRegister(4612, "AFE Inductor Value", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4613, "AFE Gi Gain Kp", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4614, "AFE Gv Gain Kp", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4615, "AFE Gv Gain Ki", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4616, "AFE Gs Gain Kp", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4617, "AFE Vbus Setpoint", 0, false));

            FactorySettingsFileRegisterList.Add(new MbRegister(4621, "AFE Auto Mode Enable", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4622, "AFE Auto Enable Delay ms", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4623, "AFE Auto Disable Delay ms", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4624, "AFE Auto Enable Treshold Watts", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4625, "AFE Auto Disable Threshold Watts", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4626, "AFE Auto Disable Threshold Idc", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(4627, "AFE Auto Stop Threshold Idc", 0, false));


            //Motor Stuff
            FactorySettingsFileRegisterList.Add(new MbRegister(7001, "Parameter Table Version", 0, false));
            // Serial number words are seven new (7004–7010) and four old (7011–7014). Each is its
            // own register and is filled by its own address/data line pair.
            FactorySettingsFileRegisterList.Add(new MbRegister(7002, "Motor Max Current", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7003, "Motor Voltage", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7004, "New SN1", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7005, "New SN2", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7006, "New SN3", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7007, "New SN4", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7008, "New SN5", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7009, "New SN6", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7010, "New SN7", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7011, "Old SN1", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7012, "Old SN2", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7013, "Old SN3", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7014, "Old SN4", 0, false));

            // 7021 here and 7035 below are the same registers the import also copies into
            // fsfMotorModel7021 and fsfMotorType7035, so one file line sets both places to the
            // same value.
            FactorySettingsFileRegisterList.Add(new MbRegister(7021, "Motor Model", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7022, "Motor Rated Speed", 0, false));

            FactorySettingsFileRegisterList.Add(new MbRegister(7035, "Motor Type", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7042, "Motor Horsepower", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7043, "Motor Frame Size", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(7044, "Motor Stator Type", 0, false));

            // The RTU defaults (247, 4, 1, 900, 0, 0, 30, 0, 0, 100) are stored as given and
            // replaced only by matching file addresses. Numbers 8604–8606 and 8608–8609 are
            // absent, so file pairs for them are dropped.
            FactorySettingsFileRegisterList.Add(new MbRegister(8601, "RTU Slave Address", 247, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8602, "RTU Baud Rate", 4, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8603, "RTU Parity", 1, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8607, "IoT Update Rate", 900, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8610, "RTU Stop Bits", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8611, "Mb Monitor Enable", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8612, "Mb Monitor Timeout", 30, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8613, "Mb Monitor Resume", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8614, "Mb Monitor Stop", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8615, "Mb Monitor Speed", 100, false));

            // This is the first of two Parameter Save entries: this one has Value 0 with Valid
            // false, while the second, near the end, carries 9 with Valid true. A file value for
            // 8701 writes into both.
            FactorySettingsFileRegisterList.Add(new MbRegister(8701, "Parameter Save", 0, false));

            // 8801 is absent from this run because the password entries hold it, and numbers such
            // as 8807–8815 are absent too, so file pairs for them update nothing.
            FactorySettingsFileRegisterList.Add(new MbRegister(8802, "Enable Stator Resistance Recalculation", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8803, "Enable Online Stator Resistance Calculation", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8804, "Enable Offset Calibration  self clearing", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8805, "Enable/Disable Force Angle", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8806, "Enable/Disable Flying Start", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8816, "PI constant Kp for Speed loop", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8817, "PI constant Ki for Speed loop", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8818, "PI constant Kp for Current loop", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8819, "PI constant Ki for Current loop", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8823, "Set PWM Freq", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8824, "Set SVPWM Type", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8828, "EnableDcBusComp", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8829, "Motor ROHM", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8830, "Motor Lq", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8831, "Motor Rated Flux (VpkLn/hz)", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8832, "Motor Pole Pairs", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8833, "Motor Rated Voltage", 0, false));
            // This is the second 8834 entry, with the same label as the one near the start. Labels
            // are not unique keys, and both entries receive the same file value.
            FactorySettingsFileRegisterList.Add(new MbRegister(8834, "Motor Rated Speed", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8835, "Motor Rated Current", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8836, "Motor Inertia", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8837, "Motor Full Scale Frequency Hz", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8838, "IQ Full Scale Current", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8839, "ADC Full Scale Current", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8840, "IQ Full Scale Voltage", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8841, "ADC Full Scale Voltage", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8842, "IQ Full Scale DC Current", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8843, "ADC Full Scale DC Current", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8844, "Over Voltage Set Point", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8845, "Under Voltage Set Point", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8846, "Fault Current Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8847, "Warn Current Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8848, "Fault DC Current Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8849, "Warn DC Current Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8851, "Test Mask Faults", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8852, "Enable Data Log", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8853, "PI Bandwidth", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8854, "Enable Field Weakening", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8855, "Set Overmodulation", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8856, "Deadband Ns", 0, false));
            // 8857 is also copied into fsfRevision8857 by the import. Note that 8850 is absent
            // between 8849 and 8851.
            FactorySettingsFileRegisterList.Add(new MbRegister(8857, "Factory Settings Revision", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8858, "PI Loop Delta", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8859, "Voltage Feedback Offset", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8860, "StartUp Current Value", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8861, "HW Overcurrent Trip Limit", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8862, "DC Bus Voltage Offset", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(8863, "Use Rtd Temp Sensor", 0, false));

            // Upload Factory Settings
            FactorySettingsFileRegisterList.Add(new MbRegister(9001, "Reread Factory defaults", 0, false));
            // Calibration entries 9010 and 9011 default to 0. The 9001 entry just above is the
            // first of two with that number.
            FactorySettingsFileRegisterList.Add(new MbRegister(9010, "Cal High", 0, false));
            FactorySettingsFileRegisterList.Add(new MbRegister(9011, "Cal Offset", 0, false));
            // The closing sequence is Parameter Save 9, Reload Factory Defaults 11, then the
            // password at PasswordLevel0, all with Valid true. Being last, they come after every
            // other entry when the list is walked in order, yet a file line with the same number
            // can still replace their Value.
            FactorySettingsFileRegisterList.Add(new MbRegister(8701, "Parameter Save", 9, true));
            FactorySettingsFileRegisterList.Add(new MbRegister(9001, "Reload Factory Defaults", 11, true));
            FactorySettingsFileRegisterList.Add(new MbRegister(8801, "Password", PasswordLevel0, true));
        }
    }

    /// <summary>
    /// A mutable record of one register. All four fields are public, and the import writes Value
    /// and Valid in place, so every holder of the same instance sees the change.
    /// </summary>
    public class MbRegister
    {
        /// <summary>
        /// The import compares this with the uint address derived from the file, so both sides are
        /// unsigned.
        /// </summary>
        public UInt32 Register;
        public string Name;
        /// <summary>
        /// Signed: values set in code may be negative, as the password constants are, whereas
        /// values from a file pass through Convert.ToInt32 of an unsigned number and are never
        /// negative.
        /// </summary>
        public int Value;
        /// <summary>
        /// Set true either in code or by the import once a value is written. Nothing shown resets
        /// it to false.
        /// </summary>
        public Boolean Valid;

        public MbRegister(UInt32 register, string name, int value, bool valid)
        {
            Register = register;
            Name = name;
            Value = value;
            Valid = valid;
        }
    }
}
