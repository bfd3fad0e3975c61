/*
 * ReadSuccess and ReadFailed are aliases. STATUS_READ_FAILED is 0, so it is the default value.
 */
namespace MotorControl.Core.Enums
{
    /*Modbus statuses*/
    public enum ModbusStatuses
    {
        STATUS_READ_FAILED,
        STATUS_SUCCESS,
        STATUS_NONE,
        ReadSuccess = STATUS_SUCCESS,
        ReadFailed = STATUS_READ_FAILED,
    }

}
