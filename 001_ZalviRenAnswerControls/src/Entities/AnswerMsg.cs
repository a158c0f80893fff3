/*
 * One device callback: device number, message code, integer parameter and optional text bytes.
 */
namespace ZalviRen.AnswerControls.Entities
{
    public   class AnswerMsg
    {
        public int DeviceCode;
        public int DeviceMsg;
        public int DeviceWParam;
        public byte[] DeviceLParam;

    }
}
