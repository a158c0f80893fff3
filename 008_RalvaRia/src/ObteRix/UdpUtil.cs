using System.Runtime.CompilerServices;
using RalvaRia.Enumeration;

namespace RalvaRia.ObteRix
{
	public class UdpUtil
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendUdp()
		{
			// Starts the check for the slide-show office application.
			StaticFunctionHelper.CheckOffice(OfficeType.PPT);
		}
	}
}
