/*
 * Bit flags for gate drive faults, with one bit for each phase U, V and W plus UVLO, so 6 means
 * faults on V and W at once.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
	/// <summary>
	/// Enum representing Gate Drive Faults
	/// </summary>
	[Flags]
	public enum GateDriveFaults : int
	{
		[Description("No Faults")]
		No_Faults = 0,

		[Description("Gate Drive Fault U")]
		GateDrive_U = 1,

		[Description("Gate Drive Fault V")]
		GateDrive_V = 2,

		[Description("Gate Drive Fault W")]
		GateDrive_W = 4,

		[Description("Gate Drive Fault UVLO")]
		GateDrive_UVLO = 8
	}
}
