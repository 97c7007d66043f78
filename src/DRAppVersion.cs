/*
 * On scene start, shows the version held by a component on the object named GARVONO, hides the
 * server label, and stores the server key "1" in player preferences.
 */
using UnityEngine;

/// <summary>
/// アプリケーションのバージョンを取得して表示する
/// </summary>
public class DRAppVersion : MonoBehaviour
{
    /// <summary>
    /// アプリケーションのバージョンを表示するラベル
    /// </summary>
    public UILabel RefAppVersionLabel;

    public UILabel JALMEVIOServerLabel;
    
    public UILabel JALMEVIOAppVersionLabel;

    void OnStartScene()
    {
        // MBXから配信されたバージョンを表示する
        JALMEVIOAppVersionLabel.text = ("Ver " + GameObject.Find("GARVONO").GetComponent<GARVONO.JALMEVIODataObject>().JALMEVIOGameVersion);
        JALMEVIOServerLabel.gameObject.SetActive(false);
        // prefから本番サーバーのURLを取り出す為キーを１番目を指す様に、設定する。
        PlayerPrefs.SetString("server", (1).ToString());
        // Save writes the key to disk at once instead of waiting for Unity to do it on quit.
        PlayerPrefs.Save();
    }
}
