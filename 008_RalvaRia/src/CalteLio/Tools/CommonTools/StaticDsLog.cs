/*
 * Holds one shared log4net logger named after this class's type.
 */
using log4net;
using System.Reflection;

namespace CalteLio.Tools.CommonTools
{
    internal static class StaticDsLog
    {
        public static ILog m_staticlog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
