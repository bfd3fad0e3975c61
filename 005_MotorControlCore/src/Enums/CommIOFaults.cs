/*
 * Bit flags for communication and I/O faults; each member is one bit, so a stored value such as 3
 * means INV_Comm and Digital_Input together.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
	/// <summary>
	/// Enum representing various faults
	/// </summary>
	[Flags]
	public enum CommIOFaults : int
	{
		[Description("No Faults")]
		NO_Faults = 0,

		[Description("Inverter Communication")]
		INV_Comm = 1,

		[Description("Digital Input")]
		Digital_Input = 2,

		[Description("Analog Input")]
		Analog_Input = 4,

		[Description("User 24V")]
		USER_24V = 8,

		[Description("Inverter Settings")]
		Inverter_Settings = 16
	}
}
