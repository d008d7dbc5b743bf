/*
 * Gives integer codes for operation modes and supported device models.
 */
namespace TELID200_Configuration_Tool.HelperFunctions
{
    public enum OperationModes : int
    {
        GET_CONFIG = 0,
        SET_CONFIG = 1,
        FW_UPDATE = 2,
        NULL = 3

    }
    public enum TELIDsupported : int
    {
        TELID_210_m = 0,
        /// <summary>
        /// Counting continues from 0, so TELID_290_m is 5.
        /// </summary>
        TELID_211_m,
        TELID_243_m,
        TELID_250_m,
        TELID_260_m,
        TELID_290_m,
    }
}
