using UnityEngine;
using WebApi;
using DRData;

/// バックグラウンド通信用クラス
public abstract class NetworkBaseBackground : MonoBehaviour
{
	[HideInInspector] public WWW www;
	[HideInInspector] public HttpResponse json;

	/// <summary>
	/// 進捗をUIに送信.
	/// </summary>
  public void OnProgress(float progress)
  {
    
  }

	/// <summary>
	/// 成功時のコールバック.
	/// </summary>
  public void OnSuccess()
  {

  }

	/// <summary>
	/// 失敗時のコールバック.
	/// </summary>
  public void OnFailed()
  {

  }
}
