/*
 * Event data for AnswerKeyPress, carrying the AnswerMsg received from the device.
 */
using System;

namespace ZalviRen.AnswerControls.Entities
{
    public class AnswerKeyEventArgs : EventArgs
    {
        public ZalviRen.AnswerControls.Entities.AnswerMsg Msg;
        public AnswerKeyEventArgs(AnswerMsg msg)
        {
           this.Msg = msg;
        }
    }
}
