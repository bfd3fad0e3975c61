/*
 * AI1 Open settings: the max as a decimal, speed and timeout as ints, and stop as a selected
 * index.
 */
using System.ComponentModel.DataAnnotations;
namespace MotorControl.Core.Interfaces.ParameterSettings
{
    public interface IAnalogFailOverSettings
    {
        decimal AI1OpenMax { get; set; }
        int AI1OpenSpeed { get; set; }
        int SelectedIndexAI1OpenStop { get; set; }
        int AI1OpenTimeout { get; set; }
    }
}
