#if UNITY_IOS
using MiniJSON ;
#endif



namespace DRPluginConstant 
{
	public class Const
	{
		public static readonly string LocalAlarmSmallIconName = "ic_launcher";
	}
}
