/*
 * Exposes one shared data-acquisition instance and a helper that returns the current local time as
 * text.
 */
using RalvaRia.SyreMex.Tool.DataAcquisition;
using System;

namespace RalvaRia.ObteRix
{
    public class DAUtil
    {
        public static DataAcquisition m_dataAcquisition = new DataAcquisition();

        public static string GetTime()
        {
            return System.DateTime.Now.ToString();
        }
    }
}
