/*
 * Turns raw fault and warning register words into sequences of message strings. Each versioned
 * Decode method calls Compatibility.CheckCIMCompatibility with the device's hardware ID and
 * firmware version against the NewGen and Gen41 AFE thresholds from Globals. That choice sets both
 * the FaultWarningsMapper map (v3 or v4) and the flag enum passed to AddNotifications. A zero word
 * or a false activity flag returns the None messages instead. AddNotifications is an iterator, so
 * nothing is decoded until the caller enumerates the result, and each enumeration runs the
 * decoding again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Mappers;

namespace MotorControl.Core.Helpers.FaultWarningHelper
{
    public class FaultWarningDecoder
    {
        /// <summary>
        /// This field holds one counter per NoneMap key, starting at 0. It is created once per
        /// instance and shared by every Decode method's None path across calls, so its counts carry
        /// over from one call to the next.
        /// </summary>
        private IDictionary<uint, uint> _none = new Dictionary<uint, uint>();
        public FaultWarningDecoder()
        {
            foreach (var x in FaultWarningsMapper.NoneMap)
            {
                this._none.Add(x.Key, 0);
            }
        }

        /// <summary>
        /// The notifications dictionary is new on each call, with every key of the chosen map set
        /// to 0. Counts therefore never carry over between calls on the fault path, unlike the
        /// counts in _none.
        /// </summary>
        public IEnumerable<string> DecodeFaults(uint faults, bool hasActiveFaults, int CIMHardwareID, int DeviceFWCIMMajor, int DeviceFWCIMMinor, int DeviceFWCIMBuild)
        {
            IDictionary<uint, uint> notifications = new Dictionary<uint, uint>();
            IReadOnlyDictionary<uint, string> mapper;
            // The second compatibility call takes the same arguments as this one, so the map
            // chosen here and the enum type chosen below are decided by the same test.
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                mapper = FaultWarningsMapper.FaultsMapINVv4;
            }
            else
            {
                mapper = FaultWarningsMapper.FaultsMapINVv3;
            }
            foreach (var x in mapper)
            {
                notifications.Add(x.Key, 0);
            }
            // For a uint, "<= 0" can only mean 0. Either a zero word or a false activity flag
            // leads to the None messages, built from the shared _none counters with code 1.
            if (faults <= 0 || !hasActiveFaults)
            {
                return this.AddNotifications<None>(this._none, 1, true, FaultWarningsMapper.NoneMap);
            }
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                return this.AddNotifications<Faultsv4>(notifications, faults, hasActiveFaults, mapper);
            }
            else
            {
                return this.AddNotifications<Faultsv3>(notifications, faults, hasActiveFaults, mapper);
            }
        }

        /// <summary>
        /// This method follows the same steps as DecodeFaults, using the gate-drive maps and enums.
        /// </summary>
        public IEnumerable<string> DecodeGateDriveFaults(uint gatedrivefaults, bool hasActiveFaults, int CIMHardwareID, int DeviceFWCIMMajor, int DeviceFWCIMMinor, int DeviceFWCIMBuild)
        {
            IDictionary<uint, uint> notifications = new Dictionary<uint, uint>();
            IReadOnlyDictionary<uint, string> mapper;
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                mapper = FaultWarningsMapper.GateDriveFaultsMapINVv4;
            }
            else
            {
                mapper = FaultWarningsMapper.GateDriveFaultsMapINVv3;
            }
            foreach (var x in mapper)
            {
                notifications.Add(x.Key, 0);
            }
            if (gatedrivefaults <= 0 || !hasActiveFaults)
            {
                return this.AddNotifications<None>(this._none, 1, true, FaultWarningsMapper.NoneMap);
            }
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                return this.AddNotifications<GateDriveFaultsv4>(notifications, gatedrivefaults, hasActiveFaults, mapper);
            }
            else
            {
                return this.AddNotifications<GateDriveFaultsv3>(notifications, gatedrivefaults, hasActiveFaults, mapper);
            }
        }

        /// <summary>
        /// This method follows the same steps as DecodeFaults, using the over-temperature maps and
        /// enums.
        /// </summary>
        public IEnumerable<string> DecodeOverTempFaults(uint overtempfaults, bool hasActiveFaults, int CIMHardwareID, int DeviceFWCIMMajor, int DeviceFWCIMMinor, int DeviceFWCIMBuild)
        {
            IDictionary<uint, uint> notifications = new Dictionary<uint, uint>();
            IReadOnlyDictionary<uint, string> mapper;
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                mapper = FaultWarningsMapper.OverTempFaultsMapINVv4;
            }
            else
            {
                mapper = FaultWarningsMapper.OverTempFaultsMapINVv3;
            }
            foreach (var x in mapper)
            {
                notifications.Add(x.Key, 0);
            }
            if (overtempfaults <= 0 || !hasActiveFaults)
            {
                return this.AddNotifications<None>(this._none, 1, true, FaultWarningsMapper.NoneMap);
            }
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                return this.AddNotifications<OverTempFaultsv4>(notifications, overtempfaults, hasActiveFaults, mapper);
            }
            else
            {
                return this.AddNotifications<OverTempFaultsv3>(notifications, overtempfaults, hasActiveFaults, mapper);
            }
        }

        /// <summary>
        /// This method follows the same steps as DecodeFaults, using the comm/IO maps and enums.
        /// </summary>
        public IEnumerable<string> DecodeCommIOFaults(uint commiofaults, bool hasActiveFaults, int CIMHardwareID, int DeviceFWCIMMajor, int DeviceFWCIMMinor, int DeviceFWCIMBuild)
        {
            IDictionary<uint, uint> notifications = new Dictionary<uint, uint>();
            IReadOnlyDictionary<uint, string> mapper;
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                mapper = FaultWarningsMapper.CommIOFaultsMapINVv4;
            }
            else
            {
                mapper = FaultWarningsMapper.CommIOFaultsMapINVv3;
            }
            foreach (var x in mapper)
            {
                notifications.Add(x.Key, 0);
            }
            if (commiofaults <= 0 || !hasActiveFaults)
            {
                return this.AddNotifications<None>(this._none, 1, true, FaultWarningsMapper.NoneMap);
            }
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                return this.AddNotifications<CommIOFaultsv4>(notifications, commiofaults, hasActiveFaults, mapper);
            }
            else
            {
                return this.AddNotifications<CommIOFaultsv3>(notifications, commiofaults, hasActiveFaults, mapper);
            }
        }

        /// <summary>
        /// This method follows the same steps as DecodeFaults, using the warning maps and enums; a
        /// false hasActiveWarnings leads to the None messages.
        /// </summary>
        public IEnumerable<string> DecodeWarnings(uint warnings, bool hasActiveWarnings, int CIMHardwareID, int DeviceFWCIMMajor, int DeviceFWCIMMinor, int DeviceFWCIMBuild)
        {
            IDictionary<uint, uint> notifications = new Dictionary<uint, uint>();
            IReadOnlyDictionary<uint, string> mapper;
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                mapper = FaultWarningsMapper.WarningsMapINVv4;
            }
            else
            {
                mapper = FaultWarningsMapper.WarningsMapINVv3;
            }
            foreach (var x in mapper)
            {
                notifications.Add(x.Key, 0);
            }
            if (warnings <= 0 || !hasActiveWarnings)
            {
                return this.AddNotifications<None>(this._none, 1, true, FaultWarningsMapper.NoneMap);
            }
            if (Compatibility.Compatibility.CheckCIMCompatibility(CIMHardwareID, DeviceFWCIMMajor, DeviceFWCIMMinor, DeviceFWCIMBuild, Globals.Globals.NewGenCIMMajor, Globals.Globals.NewGenCIMMinor, Globals.Globals.Gen41AFECIMMajor, Globals.Globals.Gen41AFECIMMinor))
            {
                return this.AddNotifications<Warningsv4>(notifications, warnings, hasActiveWarnings, mapper);
            }
            else
            {
                return this.AddNotifications<Warningsv3>(notifications, warnings, hasActiveWarnings, mapper);
            }
        }

        /// <summary>
        /// There is no version test here: AFEFaultsMap and the AFEFaults enum are used for every
        /// device. Activity is passed as true, so a nonzero word is always decoded.
        /// </summary>
        public IEnumerable<string> DecodeAFEFaults(uint afefaults, int CIMHardwareID, int DeviceFWCIMMajor, int DeviceFWCIMMinor, int DeviceFWCIMBuild)
        {
            IDictionary<uint, uint> notifications = new Dictionary<uint, uint>();
            IReadOnlyDictionary<uint, string> mapper;
            mapper = FaultWarningsMapper.AFEFaultsMap;
            foreach (var x in mapper)
            {
                notifications.Add(x.Key, 0);
            }
            if (afefaults <= 0 )
            {
                return this.AddNotifications<None>(this._none, 1, true, FaultWarningsMapper.NoneMap);
            }
            return this.AddNotifications<AFEFaults>(notifications, afefaults, true, mapper);
        }

        /// <summary>
        /// The caller must pass a map and an enum type whose flag values match, because every
        /// active flag is looked up with mapper[flag], and a flag missing from the map throws when
        /// enumeration reaches it.
        /// </summary>
        private IEnumerable<string> AddNotifications<T>(IDictionary<uint, uint> notifications, uint code, bool hasActiveNotifications, IReadOnlyDictionary<uint, string> mapper) where T : Enum
        {
            if (!hasActiveNotifications)
            {
                yield break;
            }
            // For example, code 0x0005 gives ~code = 0xFFFFFFFA, which is masked to 0xFFFA. That
            // makes bits 1 and 3 to 15 inactive, and bits at 16 or above are never treated as
            // cleared.
            var invertedCode = (~code) & (0xFFFF); // Only looking for freshly disabled flags in last 16 bits
            // Unsafe.As reinterprets the bytes of the uint as T with no conversion or check. This
            // is only correct when T's underlying type is 32 bits wide.
            var activeFlags = EnumExtension<T>.GetFlags(Unsafe.As<uint, T>(ref code));
            var inactiveFlags = EnumExtension<T>.GetFlags(Unsafe.As<uint, T>(ref invertedCode));
            foreach (var flag in activeFlags)
            {
                // Setting the count to 1 marks the flag as seen, and the indexer adds the key if
                // it is not already present.
                notifications[flag] = 1;
                yield return mapper[flag];
            }
            foreach (var flag in inactiveFlags)
            {
                // For a dictionary that is reused across calls, such as _none, a flag that has
                // cleared is reported while its count is 1 or 2, and the count rises each time. At
                // a count of 3 it is reset to 0 with no report, so a cleared flag appears twice
                // after an active report.
                if (notifications[flag] > 2)
                {
                    notifications[flag] = 0;
                    continue;
                }
                // Flags that were never active (count 0) and flags with no text in the map are
                // skipped without being counted.
                if (notifications[flag] <= 0 || !mapper.ContainsKey(flag))
                {
                    continue;
                }
                notifications[flag]++;
                yield return mapper[flag];
            }
        }
    }
}
