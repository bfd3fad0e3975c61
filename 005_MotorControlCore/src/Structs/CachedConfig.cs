/*
 * Mutable struct holding an IP string and a COM port index, which Save sets together. Because it
 * is a struct, Save changes only the copy it is called on.
 */
namespace MotorControl.Core.Structs
{
    /// <summary>
    /// Contains UI config
    /// </summary>
    public struct CachedConfig
    {
        public string Ip { get; set; }

        public int ComPortIndex { get; set; }

        /// <summary>
        /// Saves <see cref="Ip"/> and <see cref="ComPortIndex"/>
        /// </summary>
        public void Save(string ip, int comPortIndex)
        {
            Ip = ip;
            ComPortIndex = comPortIndex;
        }
    }
}
