#if UNITY_IOS
using MiniJSON ;
#endif


using P31RestKit;

namespace DRPluginConstant 
{
	public class Const
	{
		public static readonly string LocalAlarmSmallIconName = "ic_launcher";
	}
}
