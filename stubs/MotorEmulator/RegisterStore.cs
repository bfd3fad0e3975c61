// Part of the motor-drive stand-in: the drive's 16-bit holding registers, kept in memory.
using System;
using System.Globalization;
using System.IO;

namespace MotorEmulator
{
    /// <summary>
    /// All 65536 holding registers of the emulated drive; unset ones read 0. Writes go through
    /// Write, which also runs what the drive does when a command register is written.
    /// </summary>
    class RegisterStore
    {
        public const int ParameterSave = 8701;
        public const int ReloadFactoryDefaults = 9001;
        // The program's code gives the run command and the two clear commands no register number;
        // these are the placeholder numbers its RegisterIndex gives them (StartStopValue,
        // ClearFaults, ClearWarnings).
        public const int RunCommand = 10036;
        public const int ClearFaults = 10011;
        public const int ClearWarnings = 10012;
        public const int DirectionCommand = 1002;
        public const int SpeedCommand = 1003;
        public const int RunReadback = 3301;
        public const int DirectionReadback = 3302;
        public const int SpeedReadback = 3303;

        private readonly ushort[] registers = new ushort[65536];
        private readonly object sync = new object();

        /// <summary>
        /// Reads "register=value" lines (decimal); text after '#' and blank lines are ignored.
        /// </summary>
        public static RegisterStore Load(string path)
        {
            RegisterStore store = new RegisterStore();
            int lineNumber = 0;
            foreach (string rawLine in File.ReadLines(path))
            {
                lineNumber++;
                string line = rawLine.Split('#')[0].Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                string[] parts = line.Split('=');
                if (parts.Length != 2 || !ushort.TryParse(parts[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out ushort register)
                    || !ushort.TryParse(parts[1].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out ushort value))
                {
                    throw new FormatException(path + ":" + lineNumber + ": expected register=value, got \"" + rawLine + "\"");
                }
                store.registers[register] = value;
            }
            return store;
        }

        public ushort[] Read(int start, int count)
        {
            lock (sync)
            {
                return registers[start..(start + count)];
            }
        }

        public void Write(int start, ushort[] values)
        {
            lock (sync)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    registers[start + i] = values[i];
                    Apply(start + i);
                }
            }
        }

        /// <summary>
        /// What the drive does once a register is written. Save, reload and the clear commands act
        /// at once here, so they read back 0 as the loaders expect after their wait. The run,
        /// direction and speed readbacks follow their commands; the speed only while running.
        /// </summary>
        private void Apply(int register)
        {
            switch (register)
            {
                case ParameterSave:
                case ReloadFactoryDefaults:
                    registers[register] = 0;
                    break;
                case ClearFaults:
                    Array.Clear(registers, 4011, 4);
                    registers[register] = 0;
                    break;
                case ClearWarnings:
                    registers[4021] = 0;
                    registers[register] = 0;
                    break;
                case RunCommand:
                case SpeedCommand:
                    registers[RunReadback] = (ushort)(registers[RunCommand] != 0 ? 1 : 0);
                    registers[SpeedReadback] = registers[RunCommand] != 0 ? registers[SpeedCommand] : (ushort)0;
                    break;
                case DirectionCommand:
                    registers[DirectionReadback] = registers[DirectionCommand];
                    break;
            }
        }
    }
}
