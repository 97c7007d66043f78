using System;
using System.Threading;

/// <summary>
/// 処理をメインスレッド以外で実行する
/// </summary>
public static class DRLoom
{
	/// <summary>
	/// スレッドプールで処理を実行する
	/// </summary>
	/// <param name="action">実行する処理</param>
	public static void RunAsync(Action action)
	{
		ThreadPool.QueueUserWorkItem(state => action());
	}
}
