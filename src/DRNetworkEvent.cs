using System;
/// <summary>
/// <see cref="DRNetworkEventBase"/>を継承したイベント呼び出し時に、引数を1つ必要な場合に使用するイベント。
/// </summary>
[Serializable()]
public class DRNetworkEvent<T> : DRNetworkEventBase
{
    public delegate void SuccessEvent(T t);

    /// <summary>
    /// 通信成功時に発生するイベント
    /// </summary>
    public SuccessEvent OnSuccess;
}
