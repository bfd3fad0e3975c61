/*
 * Holds process-wide settings and lookup tables as public statics: mode flags, timing values, CIM
 * hardware IDs, firmware version thresholds stored as major/minor pairs, and string arrays whose
 * positions give the display text for configuration options. Most members are writable fields, so
 * a change made anywhere is seen by every reader. Arrays behind get-only properties cannot be
 * replaced, but their elements can still be changed. FaultWarningDecoder passes the NewGen and
 * Gen41 AFE version pairs to Compatibility.CheckCIMCompatibility to choose between its v3 and v4
 * message maps. Where a caller reads an option by position, inserting an entry shifts every later
 * option.
 */
namespace MotorControl.Core.Globals
{
    public static class Globals
    {
        /// <summary>
        /// These mode flags start false and are plain static fields, so each reader sees whatever
        /// value the last writer set for the whole process.
        /// </summary>
        public static bool Internal_Use = false;
        public static bool Motor_Config_Tool = false;
        public static bool AFE_project = false;

        public static string SN_Password = "<SN_PASSWORD>";
        public static string FSF_Password = "<FSF_PASSWORD>";
        public static int CreateNewLogSeconds = 21600; // 6 hours

        //GEN41 Firmware Delays for reads/commands/writes (because it takes until light blinks about ~5 secs or so for all the parameters
        // to be finished updating before but it could take longer (10 minutes as of May10-2019) until all ParameterIDMap and related registers are finished updating.
        public static double Full_Parameter_Delay = 600; //Seconds (usually doesn't take this long for all parameters to finish updating - which would make things worse - not better)
        /// <summary>
        /// The two parameter delays are doubles in seconds, while the two RTU delays below are ints
        /// with no unit stated in this code, so take care when mixing them.
        /// </summary>
        public static double Parameter_Delay = 1.5; //Seconds
        public static int RTUWriteDelay = 1000;
        public static int RTUUpdateDelay = 200;
        #region CIM Hardware

        /// <summary>
        /// The GEN2, GEN4 and GEN4 15HP IDs are 0, 1 and 2. The three AFE IDs all equal 5, so
        /// comparing a hardware ID against any one of them cannot tell CIM, inverter and AFE apart.
        /// </summary>
        public static int GEN2CIMHardwareID = 0;
        public static int GEN4CIMHardwareID = 1;
        /// <summary>
        /// The GEN4 CIM ID under the shorter name some callers compare with.
        /// </summary>
        public static int GEN4CIMHardware => GEN4CIMHardwareID;
        public static int GEN4CIM15HPHardwareID = 2;
        public static int AFECIMHardwareID = 5;
        public static int AFEINVHardwareID = 5;
        public static int AFEHardwareID = 5;

        /// <summary>
        /// Unlike the shared value 5 above, these major numbers differ (11, 21 and 31), so these
        /// are the values that separate the three AFE parts.
        /// </summary>
        public static int AFECIMHardwareID_Major = 11;
        public static int AFEINVHardwareID_Major = 21;
        public static int AFEHardwareID_Major = 31;


        #endregion
        #region CIM Variables
        /// <summary>
        /// Each feature threshold is a major/minor pair and is read as a two-part version. For
        /// example, the interlock pair is 2.5 and the fail-over pair is 2.8.
        /// </summary>
        public static int ERReg1AddedCIMMajor = 1;
        public static int ERReg1AddedCIMMinor = 0;
        public static int ERReg2AddedCIMMajor = 1;
        public static int ERReg2AddedCIMMinor = 3;
        public static int ERReg3AddedCIMMajor = 2;
        public static int ERReg3AddedCIMMinor = 1;
        public static int InvFactorySettingsStateAddedCIMMajor = 2;
        public static int InvFactorySettingsStateAddedCIMMinor = 2;
        public static int InterlockAddedCIMMajor = 2;
        public static int InterlockAddedCIMMinor = 5;
        public static int FailOverAddedCIMMajor = 2;
        public static int FailOverAddedCIMMinor = 8;
        public static int ModelSpeedAddedCIMMajor = 2;
        public static int ModelSpeedAddedCIMMinor = 9;
        /// <summary>
        /// NewGen 3.0 and Gen41 AFE 1.0 are the pairs FaultWarningDecoder hands to
        /// CheckCIMCompatibility to pick v4 maps. NewGenINV is 4.0, which is the same pair as
        /// Gen4CIM.
        /// </summary>
        public static int NewGenCIMMajor = 3;
        public static int NewGenCIMMinor = 0;
        public static int Gen4CIMMajor = 4;
        public static int Gen4CIMMinor = 0;
        public static int NewGenINVMajor = 4;
        public static int NewGenINVMinor = 0;
        public static int Gen4RTDCIMMajor = 4;
        public static int Gen4RTDCIMMinor = 2;
        /// <summary>
        /// The Gen41 and Gen42 CIM pairs (4.6 and 4.8) and the AFE pairs below (1.0 and 1.1) use
        /// separate numbering. An AFE version such as 1.1 should therefore not be compared against
        /// the CIM pairs.
        /// </summary>
        public static int Gen41CIMMajor = 4;
        public static int Gen41CIMMinor = 6;
        public static int Gen42CIMMajor = 4;
        public static int Gen42CIMMinor = 8;
        public static int Gen41AFECIMMajor = 1;
        public static int Gen41AFECIMMinor = 0;
        public static int Gen42AFECIMMajor = 1;
        public static int Gen42AFECIMMinor = 1;
        #endregion Cim Variables

        /// <summary>
        /// The work week and the year are meant to be read as a pair. The year is stored as 24, not
        /// as a four-digit year.
        /// </summary>
        public static int GEN41FirstWorkWeek = 44; // work week of first proper GEN41 part released for customers. See inverter barcode.
        public static int GEN41FirstYear = 24;

        #region Feedback Data
        /// <summary>
        /// There are 15 entries, and the "Label n" notes count from 1, so label n is at index n-1.
        /// For example, Label 11, "Heat Sink Temp", is at index 10.
        /// </summary>
        public static string[] TemperatureLabelStr = new string[] {"Unused Temp Sensor (°C)", //Label 1
            "Stator Temp RTD (°C)", //Label 2
            "Stator Temp Avg (°C)", //Label 3
            "Stator Therm 1 Temp (°C)", //Label 4
            "Stator Therm 2 Temp (°C)", //Label 5
            "Spare Temp 1 (°C)", //Label 6
            "Spare Temp 2 (°C)", // Label 7
            "Spare Temp 3(°C)", //Label 8
            "Spare Temp 4 (°C)", //Label 9
            "Inverter Board Temp (°C)", //Label 10
            "Heat Sink Temp (°C)", //Label 11,
            "Rectifier Temp (°C)", //Label 12
            "CIM Board Temp (°C)", // Lable 13
            "CIM Therm Temp (°C)", //Label 14
            "CIM RTD Temp (°C)"}; // Lable 15
        #endregion

        #region Config Data

        //Note: Use Ints where appropriate for ease of dealing with numbers rather than strings everywhere. 

        #region Bitwise Operated Parameters
       
        public static string[] MotorEnable = new string[] { "Stopped", "Running" };
        /// <summary>
        /// Each two-entry array maps a bit value to its text, with 0 as the first entry and 1 as
        /// the second. A bit of 1 gives "Running" or "High".
        /// </summary>
        public static string[] DigitalSignal = new string[] { "Low", "High" };
       

        #region Feedback Source
        public static string[] AI1FunctionInputSources = new string[] { "Speed" };
        public static string[] AI1TypeInputSources = new string[] { "Voltage", "Current" };

        /// <summary>
        /// The internal list has six functions and the external list has two. "10V (for
        /// Potentiometer)" is at index 4 internally but at index 1 externally, so the same index
        /// means a different function in each list.
        /// </summary>
        public static string[] AO1Functions_Internal { get; } = new string[] { "Speed", "Torque", "Power", "Stator RMS Current", "10V (for Potentiometer)", "Raw" };

        public static string[] AO1Functions_External { get; } = new string[] { "Speed", "10V (for Potentiometer)" };

        /// <summary>
        /// This list names the fourth and fifth entries differently from the internal AO1 list
        /// ("Current" and "Voltage (10V)"), and it has no "Raw" entry.
        /// </summary>
        public static string[] AO1FunctionInputSources = new string[] { "Speed", "Torque", "Power", "Current", "Voltage (10V)" };
        public static string[] AO1TypeInputSources = new string[] { "Voltage", "Current" };

        /// <summary>
        /// The four DI lists hold the same seven entries, but each is its own array instance, so
        /// editing an element of one does not change the others.
        /// </summary>
        public static string[] DI1FunctionInputSources { get; } = new string[] {"None", "Run", "Direction", 
                                                                           "Clear Fault", "Constant Speed", 
                                                                           "Enable Foldback", "Motor Disable" };

        public static string[] DI2FunctionInputSources { get; } = new string[] { "None", "Run", "Direction",
                                                                           "Clear Fault", "Constant Speed",
                                                                           "Enable Foldback", "Motor Disable" };

        public static string[] DI3FunctionInputSources { get; } = new string[] { "None", "Run", "Direction",
                                                                           "Clear Fault", "Constant Speed",
                                                                           "Enable Foldback", "Motor Disable" };

        public static string[] DI4FunctionInputSources { get; } = new string[]{ "None", "Run", "Direction",
                                                                           "Clear Fault", "Constant Speed",
                                                                           "Enable Foldback", "Motor Disable" };

        /// <summary>
        /// In the GEN41 lists, index 5 is "Interlock" instead of "Enable Foldback", and index 6 is
        /// "Speed Override" instead of "Motor Disable". Only DI1 has an eighth entry, so index 7 is
        /// valid for DI1 alone.
        /// </summary>
        public static string[] DI1FunctionGEN41InputSources { get; } = new string[] { "None", "Run", "Direction",
                                                                           "Clear Fault", "Constant Speed",
                                                                           "Interlock", "Speed Override", "Speed Override and Start" };

        public static string[] DI2FunctionGEN41InputSources { get; } = new string[] { "None", "Run", "Direction",
                                                                           "Clear Fault", "Constant Speed",
                                                                           "Interlock", "Speed Override"
                                                                            };

        public static string[] DI3FunctionGEN41InputSources { get; } = new string[]{ "None", "Run", "Direction",
                                                                           "Clear Fault", "Constant Speed",
                                                                           "Interlock", "Speed Override"
                                                                             };

        public static string[] DI4FunctionGEN41InputSources { get; } = new string[]{ "None", "Run", "Direction",
                                                                           "Clear Fault", "Constant Speed",
                                                                           "Interlock", "Speed Override"
                                                                             };

        /// <summary>
        /// In the GEN41 DO lists, index 4 becomes "Interlock" instead of "Warning", and index 5
        /// adds "Speed Override". The GEN4 customer lists have only four entries, with "Speed
        /// Override" at index 3.
        /// </summary>
        public static string[] DO1FunctionInputSources { get; } = new string[] { "None", "Active", "Fault", "At Range", "Warning" };

        public static string[] DO2FunctionInputSources { get; } = new string[] { "None", "Active", "Fault", "At Range", "Warning" };

        public static string[] DO1FunctionGEN41InputSources { get; } = new string[] { "None", "Active", "Fault", "At Range",
                                                                                "Interlock", "Speed Override" };

        public static string[] DO2FunctionGEN41InputSources { get; } = new string[] { "None", "Active", "Fault", "At Range",
                                                                                "Interlock", "Speed Override" };

        public static string[] DO1GEN4CustomerFunctions { get; } = new string[] { "None", "Active", "Fault", "Speed Override" };

        public static string[] DO2GEN4CustomerFunctions { get; } = new string[] { "None", "Active", "Fault", "Speed Override" };
        #endregion Feedback Source

        public static string[] RotationsAllowed = new string[] { "Both", "CCW Only", "CW Only" };

        #region Speed Sources


        #endregion Speed Sources

        #region Start/Stop Sources
        /// <summary>
        /// Each DI pair in SpeedInputSources names two inputs that share one selection; the pairs
        /// sit at indexes 2 to 4.
        /// </summary>
        public static string[] ControlModes = new string[] {"Analog/Digital/Modbus", "ModBus" };
        public static string[] SpeedInputSources = new string[] { "ModBus", "Analog", "DI1 & DI2", "DI2 & DI3", "DI3 & DI4" };
        /// <summary>
        /// This list matches StartStopInputSources except for a sixth entry, "Analog", at index 5.
        /// </summary>
        public static string[] StartStopInputSourcesGEN4 = new string[] { "ModBus", "DI1", "DI2", "DI3", "DI4", "Analog"};
        public static string[] StartStopInputSources = new string[] { "ModBus", "DI1", "DI2", "DI3", "DI4" };

        public static string[] DirectionInputSources = new string[] { "ModBus", "DI1", "DI2", "DI3", "DI4" };
        public static string[] ClearFaultInputSources = new string[] { "ModBus", "DI1", "DI2", "DI3", "DI4" };

        /// <summary>
        /// These lists put "None" at index 0 where the others put "ModBus", so DI1 to DI4 keep
        /// indexes 1 to 4 in every source list. The override list adds "Analog" at index 5 and "DI1
        /// and Start" at index 6.
        /// </summary>
        public static string[] InterlockInputSources = new string[] { "None", "DI1", "DI2", "DI3", "DI4"};

        public static string[] OverrideInputSources = new string[] { "None", "DI1", "DI2", "DI3", "DI4", "Analog", "DI1 and Start" };
        #endregion Start/Stop Sources

        #region RTU Params
        /// <summary>
        /// There are nine rates, and "9600 bps" is at index 3. Each entry carries a " bps" suffix,
        /// so the suffix must be removed before the text can be parsed as a number.
        /// </summary>
        public static string[] RTUBaudRates = new string[] {"1200 bps", "2400 bps", "4800 bps", "9600 bps", "19200 bps",
                                                            "38400 bps", "57600 bps", "76800 bps", "115200 bps"};

        /// <summary>
        /// Parity has three options and stop bits have two, indexed from 0 in the order shown.
        /// </summary>
        public static string[] RTUParities = new string[] {"No Parity", "Even Parity", "Odd Parity"};

        public static string[] RTUStopBitOptions = new string[] {"One", "Two"};
        #endregion RTU Params

        #region Restart

        /// <summary>
        /// In the external list, index n means n attempts per fault, from 0 to 10. The internal
        /// list adds a twelfth entry at index 11 that stands for 99, so at that index the index no
        /// longer equals the count.
        /// </summary>
        public static string[] NumberOfAttemptsExternal { get; } = new string[] {"0 (stop on Fault)", "1 per Fault", "2 per Fault", "3 per Fault", "4 per Fault",
                                                                    "5 per Fault", "6 per Fault", "7 per Fault", "8 per Fault", "9 per Fault",
                                                                    "10 per Fault"};
        public static string[] NumberOfAttemptsInternal { get; } = new string[] {"0 (stop on Fault)", "1 per Fault", "2 per Fault", "3 per Fault", "4 per Fault",
                                                                    "5 per Fault", "6 per Fault", "7 per Fault", "8 per Fault", "9 per Fault",
                                                                    "10 per Fault","99 (keep trying)" };
        #endregion Restart
        #region ModBus Monitoring

        /// <summary>
        /// For Enables, index 0 is disable and index 1 is enable. In the two monitoring lists,
        /// index 0 is likewise the non-stopping choice.
        /// </summary>
        public static string[] Enables = new string[] { "Disable", "Enable" };
        public static string[] MbMonResumes = new string[] { "Disable", "Resume Previous Speed" };
        public static string[] MbMonStops = new string[] { "Modbus Fail Over Speed", "Stop Motor" };

        #endregion ModBus Monitoring

        /// <summary>
        /// Index 0 selects the analog fail-over speed and index 1 stops the motor.
        /// </summary>
        public static string[] AI1OpenStopOptions = new string[] {"Analog Fail Over Speed", "Stop Motor"};

        #endregion Bitwise Operated Parameters
    }
        #endregion
}
