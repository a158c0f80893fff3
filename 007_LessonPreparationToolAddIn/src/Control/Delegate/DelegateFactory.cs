/*
 * Declares a string-message callback type and one public field holding it, initially null.
 */
using System;

namespace LessonPreparationToolAddIn.Control.Delegate
{
    public class DelegateFactory
    {
        public delegate void InitialHandle(string msg);

        public InitialHandle impHandle;
    }
}
