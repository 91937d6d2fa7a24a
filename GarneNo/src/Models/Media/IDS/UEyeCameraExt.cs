/*
 * Helpers for the uEye SDK. They turn a non-success status into an exception, list cameras and
 * device information after checking that the library loads, and query acquisition state.
 */
using uEye;
using uEye.Types;
using uEye.Types.ETH;
using Defines = uEye.Defines;
using static RalvaZo.Models.Data.Extensions;

namespace GarneNo.Models.Media.IDS
{
    public static class UEyeCameraExt
    {
        /// <summary>
        /// Any status other than Success throws through ThrowIfFalse, with the status named in the
        /// message.
        /// </summary>
        public static void ThrowIfError(this Defines.Status status) => (status == Defines.Status.Success).ThrowIfFalse($"uEye camera error: {status}");

        public static CameraInformation[] GetCameraInfos()
        {
            UEyeCamera.ThrowIfNoUEyeApi();
            Info.Camera.GetCameraList(out var cs).ThrowIfError();
            return cs;
        }

        public static DeviceInformation GetDeviceInfo(int deviceId)
        {
            UEyeCamera.ThrowIfNoUEyeApi();
            Info.Camera.GetDeviceInfo(deviceId, out var cs).ThrowIfError();
            return cs;
        }

        /// <summary>
        /// An unopened camera reports false without asking the driver; otherwise a failed query
        /// throws.
        /// </summary>
        public static bool HasStarted(this Camera uEyeCamera)
        {
            if (!uEyeCamera.IsOpened) return false;

            uEyeCamera.Acquisition.HasStarted(out var b).ThrowIfError();
            return b;
        }

        public static bool IsFinished(this Camera uEyeCamera)
        {
            if (!uEyeCamera.IsOpened) return false;

            uEyeCamera.Acquisition.IsFinished(out var b).ThrowIfError();
            return b;
        }
    }
}
