/*
 * Holds the protocol constants used by the factories and handlers. These are the device name and
 * version reported in QueryStatus, and the ID values for commands and their matching responses.
 */
namespace Controller
{
    internal static class Constants
    {

        public const uint Version = 67240960u;
        public const string Devicename = "TX2013";
    }

    /// <summary>
    /// The values are matched exactly against the uint read from each incoming message, so changing
    /// one stops that command from being recognized.
    /// </summary>
    public enum FtIF2013CommandId : uint
    {
        ftIF2013CommandId_QueryStatus = 3693158810u,
        ftIF2013CommandId_StartOnline = 373290525u,
        ftIF2013CommandId_UpdateConfig = 101642878u,
        ftIF2013CommandId_ExchangeData = 3426064314u,
        ftIF2013CommandId_ExchangeDataCmpr = 4224020376u,
        ftIF2013CommandId_StopOnline = 2615478316u,
        ftIF2013CommandId_StartCameraOnline = 2284470438u,
        ftIF2013CommandId_StopCameraOnline = 398663471u,
        ftIF2013AcknowledgeId_CameraOnlineFrame = 2912985018u
    }

    /// <summary>
    /// Each Response subclass passes one of these to its base constructor. TxtController also sends
    /// the StopOnline value on its own when it shuts down communication.
    /// </summary>
    public enum ftIF2013ResponseId : uint
    {
        ftIF2013ResponseId_QueryStatus = 3133764158u,
        ftIF2013ResponseId_StartOnline = 3395854197u,
        ftIF2013ResponseId_UpdateConfig = 2525603468u,
        ftIF2013ResponseId_ExchangeData = 1324330049u,
        ftIF2013ResponseId_ExchangeDataCmpr = 1866159334u,
        ftIF2013ResponseId_StopOnline = 4227203282u,
        ftIF2013ResponseId_StartCameraOnline = 3477189198u,
        ftIF2013ResponseId_StopCameraOnline = 1262231222u,
        ftIF2013DataId_CameraOnlineFrame = 3183663009u
    }
}
