using System;
using System.Collections.Generic;

namespace RalvaRia.SyreMex.Data
{
    /// <summary>
    /// The state of the running class session: the class, the students (all, online, groups),
    /// the interaction under way and the local paths. One instance, m_staticsysinfodata.
    /// </summary>
    public partial class SysInfoData
    {
        public static SysInfoData m_staticsysinfodata = new SysInfoData();

        /// <summary>
        /// The local folders of the session (under the program folder, each ending with a
        /// separator since callers append names) and the JPEG quality of compressed pictures.
        /// </summary>
        public SysInfoData()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            m_syscachepath = root + "Cache\\";
            m_sysuploadpath = root + "Upload\\";
            m_sysfilepath = root + "PersonalFiles\\";
            m_temppath = root + "Temp\\";
            m_syshandwritepath = root + "HandWriting\\";
            m_Quality = 80;
        }
    }
}
