/*
 * Decoration step that, once its wait time has passed, adds an Animation component to one demo
 * camera and plays the configured clip on it. The camera can belong to the gacha, intensify or
 * evolution scene. SceneType and AnimCamera together pick the camera through GetCameraObj, and the
 * same pair is used again to turn on looping and, on destroy, to restore the default wrap mode.
 * Without looping the step ends in the same frame the clip starts; with looping it is never ended
 * from here.
 */
using System;
using UnityEngine;

public class DRDecoratePlayUICameraAnim : DRDecorateSimpleUpdate
{
    /// <summary>
    /// カメラアニメーションを再生するシーンの種類
    /// </summary>
    [SerializeField]
    public enum UISceneType
    {
        Gacha,
        Intensify,  //増幅管ガチャ
        Revolution  //進化ガチャ
    }

    /// <summary>
    /// 再生するカメラアニメーションの種類
    /// </summary>
    [Serializable]
    enum CameraType
    {
        Camera2DDefault = 0,
        Camera3DDefault,
    }

    [SerializeField]
    private CameraType AnimCamera;

    /// <summary>
    /// 再生するカメラアニメーションのクリップ
    /// UI用のclipの持ち方が分からないのでDRCharacterUIImageVisionを参考に作成
    /// </summary>
    [SerializeField]
    private AnimationClip AnimClip;
    [SerializeField]
    private bool IsLoop;

    /// <summary>
    /// Makes sure the components are added only on the first LatterAction call, not on every frame
    /// after the wait.
    /// </summary>
    private bool IsPlay;
    /// <summary>
    /// 何のシーンのカメラアニメーションを再生するか
    /// </summary>
    [SerializeField]
    private UISceneType SceneType;

    protected override void LatterAction()
    {
        //カメラアニメーションの再生
        if (!IsPlay)
        {
            PlayCameraAnimation(AnimCamera);
            IsPlay = true;
        }

        //終了判定
        if (IsEnd())
        {
            End();
        }
    }

    /// <summary>
    /// The result depends only on IsLoop and not on clip progress, so a one-shot clip keeps playing
    /// after the decoration has ended.
    /// </summary>
    private bool IsEnd()
    {
        if (IsLoop != true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// On destroy, the most recently added controller's wrap mode goes back to Default, whether or
    /// not the clip was looping.
    /// </summary>
    void OnDestroy()
    {
        //DemoCameraのアニメーションのwrapModeをデフォルトに戻す
        SetLoop(GetCameraObj(AnimCamera), WrapMode.Default);
    }

    /// <summary>
    /// カメラアニメーションを再生
    /// </summary>
    private void PlayCameraAnimation(CameraType type)
    {
        AnimationClip Clip = AnimClip;
        // With no clip assigned nothing is added, and IsPlay still becomes true, so no later
        // attempt is made.
        if (Clip == null)
        {
            return;
        }

        AddCameraAnimComponent(GetCameraObj(type), Clip);
    }

    /// <summary>
    /// 指定してるアニメーションのwrapModeを設定する
    /// </summary>
    private void SetLoop(GameObject cameraObj, WrapMode wrap)
    {
        DRCameraAnimCtrl[] CamAnimCtrls = cameraObj.GetComponents<DRCameraAnimCtrl>();
        // Takes the last controller on the object, which is the one most recently added by
        // AddCameraAnimComponent when several decorations have targeted the same camera.
        DRCameraAnimCtrl CamAnimCtrl = CamAnimCtrls.Length > 0 ? CamAnimCtrls[CamAnimCtrls.Length - 1] : null;
        // A camera with no controller, or one whose Anim is missing, is left untouched.
        if (CamAnimCtrl != null && CamAnimCtrl.Anim != null)
        {
            CamAnimCtrl.Anim.wrapMode = wrap;
        }

    }
    /// <summary>
    /// パスからClipを取得する
    /// </summary>
    /// <returns>nullでないとき取得できる</returns>
    private AnimationClip GetCameraAnimClip(string filePath)
    {
        GameObject CanvasGameObj = (GameObject)Resources.Load(filePath);
        if (CanvasGameObj == null)
        {
            return null;
        }

        AnimationClip Clip = CanvasGameObj.animation.clip;
        if (Clip == null)
        {
            return null ;
        }

        return Clip;
    }

    private void AddCameraAnimComponent(GameObject cameraObj, AnimationClip clip)
    {
        if (cameraObj == null)
        {
            return;
        }

        // コンポーネントを追加する.
        DRCameraAnimCtrl CamAnimCtrl = cameraObj.AddComponent<DRCameraAnimCtrl>();
        // Each call adds a fresh controller and Animation pair; nothing already on the camera is
        // removed.
        CamAnimCtrl.Anim = cameraObj.AddComponent<Animation>();

        // アニメーションコンポーネントが追加できなかったら終了する.
        if (CamAnimCtrl.Anim == null)
        {
            return;
        }

        // アニメーションクリップを追加する.
        CamAnimCtrl.Anim.AddClip(clip, clip.name);
        // アニメーションさせる.
        CamAnimCtrl.Anim.Play(clip.name, PlayMode.StopAll);

        if (IsLoop == true)
        {
            // The camera is looked up again from AnimCamera; for calls from PlayCameraAnimation
            // this is the same object as cameraObj.
            SetLoop(GetCameraObj(AnimCamera), WrapMode.Loop);
        }
    }

    /// <summary>
    /// CameraTypeからDrawCameraのGameObjectを取得する
    /// </summary>
    private GameObject GetCameraObj(CameraType Type)
    {
        GameObject CameraObj = null;
        // An unmatched scene or camera type leaves CameraObj null, which AddCameraAnimComponent
        // treats as nothing to animate. For example, Intensify with Camera3DDefault returns the 3D
        // demo camera from the reinforced synthetic direction utility.
        switch (SceneType)
        {
            case UISceneType.Gacha:
                switch (Type)
                {
                    case CameraType.Camera2DDefault:
                        CameraObj = DRGachaGetDemoUIUtility.GetDemo2DCamera();
                        break;

                    case CameraType.Camera3DDefault:
                        CameraObj = DRGachaGetDemoUIUtility.GetDemo3DCamera();

                        break;
                }
                break;
            case UISceneType.Intensify:
                switch (Type)
                {
                    case CameraType.Camera2DDefault:
                        CameraObj = DRReinforcedSyntheticDirectionUIUtility.GetDemo2DCamera();
                        break;

                    case CameraType.Camera3DDefault:
                        CameraObj = DRReinforcedSyntheticDirectionUIUtility.GetDemo3DCamera();
                        break;
                }
                break;
            case UISceneType.Revolution:
                switch (Type)
                {
                    case CameraType.Camera2DDefault:
                        CameraObj = DREvolutionSyntheticDirectionUIUtility.GetDemo2DCamera();
                        break;

                    case CameraType.Camera3DDefault:
                        CameraObj = DREvolutionSyntheticDirectionUIUtility.GetDemo3DCamera();
                        break;
                }
                break;
            default:
                break;
        }
        return CameraObj;
    }
}
