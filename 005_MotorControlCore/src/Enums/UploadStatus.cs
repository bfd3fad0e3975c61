/*
 * Upload state: ReadyToUpload is 0 and Uploading is 1.
 */
namespace MotorControl.Core.Enums
{
    public enum UploadStatus
    {
        ReadyToUpload,
        Uploading
    }
}
