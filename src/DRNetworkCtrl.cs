/*
 * Base class for simple server calls. StartCommunication runs one request built by GetWWW and then
 * calls Finish, or calls Finish at once when communication is disabled. Subclasses supply the
 * request, the response parser and Finish, which reads json and connectionErrorMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class DRNetworkCtrl : NetworkBase
{
    /// <summary>
    /// A non-null value makes Progress wait through ResponseCheckForTimeOutWWW with that duration
    /// instead of yielding on the request directly.
    /// </summary>
    protected virtual float? TimeoutDiration {
        get { return null; }
    }

    //サーバー通信のメイン挙動：通信だけで、チェック項目、更新項目を考慮しない場合に使用する
    protected void StartCommunication () {
        if (SysGame.CommunicationEnabled)
        {
            StartCoroutine (Progress ());
        }
        else
        {
            Finish ();
        }
    }

    //サーバー通信のメイン挙動：通信だけで、チェック項目、更新項目を考慮しない場合に使用する
    IEnumerator Progress ()
    {
        // Results are reset first so Finish never sees values from an earlier call. json stays
        // null when the request reports an error.
        connectionErrorMessage = string.Empty;
        json = null;

        using (var www = GetWWW()) {
            if (TimeoutDiration != null)
            {
                yield return StartCoroutine(ResponseCheckForTimeOutWWW(www, TimeoutDiration.Value));
            }
            else
            {
                yield return www;
            }

            if (www.isDone) 
            {
                connectionErrorMessage = www.error;

                if (string.IsNullOrEmpty(connectionErrorMessage))
                {
                    json = DeserializeJSON(www);
                }
            }
        }

        Finish();
    }

    
    protected abstract WWW GetWWW();
    protected abstract WebApi.HttpResponse DeserializeJSON(WWW www);
    
    // サーバ通信後の処理
    protected abstract void Finish();//チェック突破後の処理をかく


}
