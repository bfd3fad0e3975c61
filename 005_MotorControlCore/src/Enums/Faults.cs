/*
 * Bit flags for drive faults, one bit per member from 1 to 32768, so any mix fits in one int; for
 * example 5 holds HW_Overcurrent and Overvoltage, and 0 means none.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
	/// <summary>
	/// Enum representing various faults
	/// </summary>
	[Flags]
	public enum Faults : int
	{
		[Description("No Faults")]
		No_Faults = 0,
		
		[Description("HW Overcurrent")]
		HW_Overcurrent = 1,
		
		[Description("SW Overcurrent")]
		SW_Overcurrent = 2,
		
		[Description("Overvoltage")]
		Overvoltage = 4,
		
		[Description("Undervoltage")]
		Undervoltage = 8,
		
		[Description("Over Temperature")]
		Over_Temperature = 16,
		
		[Description("Gate Drive")]
		Gate_Drive = 32,
		
		[Description("Gate Drive UV")]
		Gate_Drive_UV = 64,
		
		/// <summary>
		/// This member and every member after it carry no Description attribute, only their names.
		/// </summary>
		DC_Bus_Overcurrent = 128,
		
		UART_Comm_Error = 256,
		
		Current_Phase_Imbalance = 512,
		
		Voltage_Phase_Imbalance = 1024,
		
		Motor_Parameters = 2048,
		
		Emergency_Stop = 4096,
		
		Undefined_8192 = 8192,
		
		Motor_Parameters_Not_Updated = 16384,
		
		CIM_Fault = 32768
	}
}
