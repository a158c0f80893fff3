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
    }
}
