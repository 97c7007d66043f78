/*
 * Plays the evolution-synthesis demo. On scene start it strips the 3D camera's animation
 * components and publishes the cameras and root objects through
 * DREvolutionSyntheticDirectionUIUtility. It then waits for the unit materials to load, spawns the
 * demo, and moves to the result scene when the demo's time runs out. Tapping only stops the
 * evolution sound; the scene change still follows the timer.
 */
using System.Collections;
using UnityEngine;

public class DREvolutionSyntheticDirectionUIManager : MonoBehaviour
{
    public GameObject DemoObj;

    public GameObject Ref2DDefaultObj;
    public GameObject Ref3DDefaultObj;

    public GameObject Ref2DDefaultCameraObj;
    public GameObject Ref3DDefaultCameraObj;

    public float WaitNextSceneChangeTime = 1.5f;

    /// <summary>
    /// シーン開始時に実行される処理
    /// </summary>
    private void OnStartScene()
    {
        //3DCameraについているアニメーションを消す
        if (Ref3DDefaultCameraObj.GetComponent<Animation>() != null)
        {
            // Both camera animation components are removed so they no longer act on the camera
            // during the demo.
            Destroy(Ref3DDefaultCameraObj.GetComponent<Animation>());
        }
        if (Ref3DDefaultCameraObj.GetComponent<DRCameraAnimCtrl>() != null)
        {
            Destroy(Ref3DDefaultCameraObj.GetComponent<DRCameraAnimCtrl>());
        }

        DREvolutionSyntheticDirectionUIUtility.SetDemo2DCamera(Ref2DDefaultCameraObj);
        DREvolutionSyntheticDirectionUIUtility.SetDemo3DCamera(Ref3DDefaultCameraObj);
        DREvolutionSyntheticDirectionUIUtility.SetDemo2DDefault(Ref2DDefaultObj);
        DREvolutionSyntheticDirectionUIUtility.SetDemo3DDefault(Ref3DDefaultObj);

        StartCoroutine(StartDemo());
    }

    /// <summary>
    /// 演出を生成する処理
    /// ユニットのモデルがロードし終わるまで描画を止めておかないとちらつく可能性もあるので、一定時間待つ
    /// </summary>
    private IEnumerator StartDemo()
    {
        //リソースが読み込み終わっていなければ進まない
        while(!DRSyntheticDirectionMaterialData.IsLoadedUnitMaterials)
        {
            // A zero-second wait still yields, so the loop checks once per frame until the
            // materials are loaded.
            yield return new WaitForSeconds(0.0f);
        }
        GameObject obj = DRUtility.Instantiate(DemoObj, Ref3DDefaultObj.transform);
        SysGame.Sound.PlaySE("SE_Cmn_Compose_Evolution", null);

        // Replaces the inspector value with the demo's finish time minus half a second, e.g. 4.0
        // becomes 3.5.
        WaitNextSceneChangeTime = DRUtility.CalcGachaDirectionFinishTime(obj) - 0.5f;

        StartCoroutine(WaitSceneChange());
    }

    /// <summary>
    /// シーン変更する前にSEを止める
    /// 画面タップした時に実行させたい処理
    /// </summary>
    public void OnSceneSkip()
    {
        //SEを止めれるだけ止める
        SysGame.Sound.StopSE("SE_Cmn_Compose_Evolution", SysSound.FadeTimeType.Short);
    }


    /// <summary>
    /// 演出時間待ってからシーン変更する
    /// </summary>
    private IEnumerator WaitSceneChange()
    {
        yield return new WaitForSeconds(WaitNextSceneChangeTime);
        // Runs once the wait ends, whether or not OnSceneSkip was called.
        ChangeNextScene();
    }

    /// <summary>
    /// 次のシーンへ遷移する
    /// </summary>
    private void ChangeNextScene()
    {
        //ここで、次のシーンへ遷移
        DRSceneTransCtrl.Inst.PushScene("EvolutionSyntheticUnitScene", DRFadeManager.FadeType.WhiteFadeLong, true, false);
    }
}
