/*
 * Reads a factory settings file of alternating address and data lines, turns each address into a
 * register number, and writes the data value into matching entries of the shared register list.
 * The constructor keeps only the text after the last backslash as the name and imports at once.
 * The list must already have been filled by SetupFactorySettngsFileRegisters, because only entries
 * present in it get updated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Gen4ConfigurationLoader
{
    class Gen4FactorySettingsFile
    {
        /// <summary>
        /// Three values picked out while parsing. Each stays 0 if the file has no line for that
        /// register.
        /// </summary>
        public uint fsfMotorModel7021;
        public uint fsfMotorType7035;
        public uint fsfRevision8857;

        public string FSFilename = "";

        public List<MbRegister> motorFSFRegisterSet = Gen4RegisterList.FactorySettingsFileRegisterList;

        public Gen4FactorySettingsFile(string filename)
        {
            FSFilename = filename.Substring(filename.LastIndexOf("\\") + 1);
            ImportMotorFSFile(filename);
        }

        public bool ImportMotorFSFile(string filename)
        {
            // Disposed when the method returns, also when a line fails to parse.
            using StreamReader FSFile = new StreamReader(filename);

            // Loops until the next character is 'q'. Each pass consumes one address line and then
            // one data line, so the file must end with a line starting with 'q'; otherwise
            // ReadLine returns null and Trim throws.
            while (FSFile.Peek() != 'q')
            {
                string AddrString = FSFile.ReadLine().Trim().Replace("@", "").ToUpper();
                string[] DataString = FSFile.ReadLine().Trim().ToUpper().Split(' ');

                uint Address = UInt32.Parse(AddrString, NumberStyles.HexNumber);
                // Worked example: "@FD244" parses to 0xFD244. Subtracting 0x0F8000 gives 21060,
                // dividing by 3 gives 7020, and adding 1 gives register 7021. The division
                // truncates.
                Address -= 0x0F8000;
                Address /= 3;
                Address += 1;
                uint Data0 = UInt32.Parse(DataString[0], NumberStyles.HexNumber);
                // The first token is the low byte and the second the high byte: "34 12" gives
                // 0x12*0x100+0x34 = 0x1234.
                uint Data1 = UInt32.Parse(DataString[1], NumberStyles.HexNumber) * 0x100 + Data0;

                if (Address == 7021)
                {
                    fsfMotorModel7021 = Data1;
                }

                if (Address == 7035)
                {
                    fsfMotorType7035 = Data1;
                }

                if (Address == 8857)
                {
                    fsfRevision8857 = Data1;
                }


                // The list is the static shared one, so these updates are visible to every holder
                // of it. Every entry with this number is changed, duplicates included, and
                // Convert.ToInt32 throws if the value exceeds int.MaxValue.
                foreach (var motorFSFRegister in motorFSFRegisterSet)
                {
                    if (motorFSFRegister.Register == Address)
                    {
                        motorFSFRegister.Register = Address;
                        motorFSFRegister.Value = Convert.ToInt32(Data1);
                        motorFSFRegister.Valid = true;
                    }
                }
            }

            return true;
        }
    }
}
