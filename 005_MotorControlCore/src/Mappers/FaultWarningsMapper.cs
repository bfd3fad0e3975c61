/*
 * Static lookup tables that turn single status bits into display labels. They cover INV v3 and v4
 * warning, fault, gate drive, over-temperature and comm/IO words, plus an AFE fault table and a
 * small None table. Apart from key 0, every key is a uint with exactly one bit set. Each table
 * also maps 0 to null, so looking up an empty word succeeds and yields null rather than a missing
 * key. A word with several bits set, such as 0b101, is not itself a key, so each set bit must be
 * isolated before lookup. The v3 and v4 tables share most bit positions but relabel some; for
 * example, 0b100 is Thermistor 3 Temp in the v3 warnings and Heat Sink Temp in the v4 warnings.
 */
using System.Collections.Generic;

namespace MotorControl.Core.Mappers
{
    /// <summary>
    /// The class is not static, but all of its members are. Each table is a get-only property
    /// initialised once with the type, so the table references cannot be replaced.
    /// </summary>
    public class FaultWarningsMapper
    {
        /// <summary>
        /// The smallest table, with only key 0 (null) and key 1 (None).
        /// </summary>
        public static IReadOnlyDictionary<uint, string> NoneMap { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "None" },
            };
        #region Warnings and Faults INV v3
        /// <summary>
        /// INV v3 warnings use bits 0 to 15. Bits 0 to 5 are thermistors 1 to 6, bits 6 to 8 are
        /// the stator and board temperatures, bits 9 to 11 are per-phase software overcurrent, and
        /// bits 12 to 14 are DC overcurrent and the two imbalances. The top bit, 0b1000000000000000
        /// (32768), is labelled Undefined.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> WarningsMapINVv3 { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "Thermistor 1 Temp" },
                { 0b10, "Thermistor 2 Temp" },
                { 0b100, "Thermistor 3 Temp" },
                { 0b1000, "Thermistor 4 Temp" },
                { 0b10000, "Thermistor 5 Temp" },
                { 0b100000, "Thermistor 6 Temp" },
                { 0b1000000, "Stator RTD Temp" },
                { 0b10000000, "Stator Phase Temp" },
                { 0b100000000, "Board Temp" },
                { 0b1000000000, "Software Overcurrent U" },
                { 0b10000000000, "Software Overcurrent V" },
                { 0b100000000000, "Software Overcurrent W" },
                { 0b1000000000000, "DC Overcurrent" },
                { 0b10000000000000, "Current Phase Imbalance" },
                { 0b100000000000000, "Voltage Phase Imbalance" },
                { 0b1000000000000000, "Undefined (16 bit)" },
            };

        /// <summary>
        /// INV v3 faults span bits 0 to 16, so the highest key, 0b10000000000000000 (65536), does
        /// not fit in 16 bits; a source value cut to 16 bits can never produce it.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> FaultsMapINVv3 { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "Hardware Overcurrent" },
                { 0b10, "Software Overcurrent" },
                { 0b100, "Overvoltage" },
                { 0b1000, "Undervoltage" },
                { 0b10000, "Over Temperature" },
                { 0b100000, "Gate Drive" },
                { 0b1000000, "Gate Drive UV" },
                { 0b10000000, "DC Bus Overcurrent" },
                { 0b100000000, "Uart Comm Error" },
                { 0b1000000000, "Current Phase Imbalance" },
                { 0b10000000000, "Voltage Phase Imbalance" },
                { 0b100000000000, "Motor Parameters" },
                { 0b1000000000000, "Interlock Stopped" },
                { 0b10000000000000, "Undefined (13 bit)" },
                { 0b100000000000000,"Motor Stopped" },
                { 0b1000000000000000, "CIM Fault" },
                { 0b10000000000000000, "Motor Parameters Not Updated" }
            };

        /// <summary>
        /// Gate drive sub-table for v3: bits 0 to 2 are one bit per phase U, V and W, and bit 3
        /// (value 8) is UVLO.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> GateDriveFaultsMapINVv3 { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "Gate Drive Fault U" },
                { 0b10, "Gate Drive Fault V" },
                { 0b100, "Gate Drive Fault W" },
                { 0b1000, "Gate Drive Fault UVLO" },
            };

        /// <summary>
        /// Uses the same nine positions, bits 0 to 8, as the temperature part of WarningsMapINVv3,
        /// so a given bit has the same label in both tables.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> OverTempFaultsMapINVv3  { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "Thermistor 1 Temp" },
                { 0b10, "Thermistor 2 Temp" },
                { 0b100, "Thermistor 3 Temp" },
                { 0b1000, "Thermistor 4 Temp" },
                { 0b10000, "Thermistor 5 Temp" },
                { 0b100000, "Thermistor 6 Temp" },
                { 0b1000000, "Stator RTD Temp" },
                { 0b10000000, "Stator Phase Temp" },
                { 0b100000000, "Board Temp" }
            };

        /// <summary>
        /// v3 comm/IO faults use bits 0 to 5; bit 5 (value 32) is INV FS Load Failure here but
        /// Interlock in the v4 table.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> CommIOFaultsMapINVv3 { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "INV Comm" },
                { 0b10, "Digital Inputs" },
                { 0b100, "Analog Inputs" },
                { 0b1000, "User 24V" },
                { 0b10000, "INV Settings" },
                { 0b100000,"INV FS Load Failure" },
            };
        #endregion

        #region Warnings and Faults INV v4
        /// <summary>
        /// Differs from WarningsMapINVv3 only in bits 1 to 3, which become Stator Therm 1 Temp,
        /// Heat Sink Temp and Stator Therm 2 Temp; bits 4 and 5 still read Thermistor 5 and
        /// Thermistor 6.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> WarningsMapINVv4 { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "Thermistor 1 Temp" },
                { 0b10, "Stator Therm 1 Temp" },
                { 0b100, "Heat Sink Temp" },
                { 0b1000, "Stator Therm 2 Temp" },
                { 0b10000, "Thermistor 5 Temp" },
                { 0b100000, "Thermistor 6 Temp" },
                { 0b1000000, "Stator RTD Temp" },
                { 0b10000000, "Stator Phase Temp" },
                { 0b100000000, "Board Temp" },
                { 0b1000000000, "Software Overcurrent U" },
                { 0b10000000000, "Software Overcurrent V" },
                { 0b100000000000, "Software Overcurrent W" },
                { 0b1000000000000, "DC Overcurrent" },
                { 0b10000000000000, "Current Phase Imbalance" },
                { 0b100000000000000, "Voltage Phase Imbalance" },
                { 0b1000000000000000, "Undefined (16 bit)" },
            };

        /// <summary>
        /// Uses the same 17 positions as FaultsMapINVv3, including 65536. The labels differ in five
        /// places: bit 0 is Hardware, bit 1 is Overcurrent, bit 12 is Motor Disable, bit 13 carries
        /// a different Undefined label and bit 15 is Startup.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> FaultsMapINVv4 { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "Hardware" },
                { 0b10, "Overcurrent" },
                { 0b100, "Overvoltage" },
                { 0b1000, "Undervoltage" },
                { 0b10000, "Over Temperature" },
                { 0b100000, "Gate Drive" },
                { 0b1000000, "Gate Drive UV" },
                { 0b10000000, "DC Bus Overcurrent" },
                { 0b100000000, "Uart Comm Error" },
                { 0b1000000000, "Current Phase Imbalance" },
                { 0b10000000000, "Voltage Phase Imbalance" },
                { 0b100000000000, "Motor Parameters" },
                { 0b1000000000000, "Motor Disable" },
                { 0b10000000000000, "Undefined (14 bit)" },
                { 0b100000000000000,"Motor Stopped" },
                { 0b1000000000000000, "Startup" },
                { 0b10000000000000000, "Motor Parameters Not Updated" }
            };

        /// <summary>
        /// v4 has a single Gate Drive Fault at bit 0, marks bits 1 and 2 as undefined and keeps
        /// UVLO at bit 3. The keys match v3, but bits 0 to 2 give different labels.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> GateDriveFaultsMapINVv4 { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "Gate Drive Fault" },
                { 0b10, "Undefined (2 bit)" },
                { 0b100, "Undefined (3 bit)" },
                { 0b1000, "Gate Drive Fault UVLO" },
            };

        /// <summary>
        /// Mirrors the first nine bits of WarningsMapINVv4, including its relabelling of bits 1 to
        /// 3.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> OverTempFaultsMapINVv4 { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "Thermistor 1 Temp" },
                { 0b10, "Stator Therm 1 Temp" },
                { 0b100, "Heat Sink Temp" },
                { 0b1000, "Stator Therm 2 Temp" },
                { 0b10000, "Thermistor 5 Temp" },
                { 0b100000, "Thermistor 6 Temp" },
                { 0b1000000, "Stator RTD Temp" },
                { 0b10000000, "Stator Phase Temp" },
                { 0b100000000, "Board Temp" }
            };

        /// <summary>
        /// Extends the v3 comm/IO layout to bits 0 to 8. Bits 0 to 4 match v3, bit 5 becomes
        /// Interlock, and bits 6 to 8 (64, 128, 256) add Speed Override and the two fail-over
        /// flags.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> CommIOFaultsMapINVv4 { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "INV Comm" },
                { 0b10, "Digital Inputs" },
                { 0b100, "Analog Inputs" },
                { 0b1000, "User 24V" },
                { 0b10000, "INV Settings" },
                { 0b100000, "Interlock" },
                { 0b1000000, "Speed Override" },
                { 0b10000000, "Modbus Fail Over" },
                { 0b100000000, "Analog Fail Over" },
            };

        /// <summary>
        /// The AFE fault table is not split by INV version; it covers bits 0 to 15, and the top bit
        /// (32768) is labelled Unused.
        /// </summary>
        public static IReadOnlyDictionary<uint, string> AFEFaultsMap { get; }
            = new Dictionary<uint, string>
            {
                { 0b0, null },
                { 0b1, "Hardware Trip" },
                { 0b10, "Over Peak Current" },
                { 0b100, "Overvoltage" },
                { 0b1000, "Undervoltage" },
                { 0b10000, "Over Temperature" },
                { 0b100000, "DC Bus Imbalance" },
                { 0b1000000, "Hardware Uv Ov Trip" },
                { 0b10000000, "Hardware DC Oc Trip" },
                { 0b100000000, "Comm Fault" },
                { 0b1000000000, "Current Imbalance" },
                { 0b10000000000, "Voltage Imbalance" },
                { 0b100000000000, "Vienna Parameter Error" },
                { 0b1000000000000, "Over Load Error" },
                { 0b10000000000000, "Current Offset Check" },
                { 0b100000000000000, "Voltage Offset Check" },
                { 0b1000000000000000, "Unused" },
            };
        #endregion
    }
}
