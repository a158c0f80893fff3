using System;
using System.Collections.Generic;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;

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
            m_OfflineLocalHostpath = root + "OfflineLocalHost\\";
            m_OfflineBuildpath = m_OfflineLocalHostpath + "OfflineBuild\\";
            m_Quality = 80;
        }

        /// <summary>
        /// The class-list interfaces of the class pickers, from the server's address table
        /// (StaticURL.s_url, loaded at login) as StaticURL.InitURL builds the page addresses; the
        /// callers put s_server before them. A missing key is logged; the values read before it stay set.
        /// </summary>
        public void InitInterfaceURL()
        {
            try
            {
                m_teaclassinterface = StaticURL.s_url["teaclassinterface"];
                m_teainfointerface = StaticURL.s_url["teainfointerface"];
                m_allclassinterface = StaticURL.s_url["allclassinterface"];
                m_allstuclasslist = StaticURL.s_url["allstuclasslist"];
                m_CloudAllstuclasslist = StaticURL.s_url["CloudAllstuclasslist"];
            }
            catch (Exception ex)
            {
                InfoLog.write("InitInterfaceURL error:" + ex.Message, true);
            }
        }
    }
}
