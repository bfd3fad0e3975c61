/*
 * Copies each UInt16 into a new Int32 array of the same length. Every UInt16 fits in an Int32, so
 * no value changes; a null array throws at values.Length.
 */
using System;

namespace Gen4FirmwareLoader
{
    class ArrayUtilities
    {
        public static Int32[] UInt16ArrayToInt32Array(UInt16[] values)
        {
            Int32[] newValues = new Int32[values.Length];
            for (int cnt = 0; cnt < values.Length; cnt++)
            {
                newValues[cnt] = Convert.ToInt32(values[cnt]);
            }
            return newValues;
        }
    }
}
