/*
 * Starts a camera animation clip on the chosen 3D cameras during the first LatterAction call, sets
 * their wrap mode to loop when IsLoop is on, and returns it to default on destroy. IsPlay makes
 * the clip start only once. Without looping the action ends on that same call. With looping, IsEnd
 * stays false, so LatterAction never calls End.
 */
using static DRConstant;
using UnityEngine;

public class DRDecoratePlayCameraAnim : DRDecorateSimpleUpdate
{
    [SerializeField]
    CameraType AnimCamera;
    [SerializeField]
    UnityEngine.AnimationClip AnimClip;

    [SerializeField]
    private bool IsLoop;
	private bool IsPlay = false;

    /// <summary>
    /// Camera3D covers the default and background cameras, Camera3DAll covers all four, and the
    /// others cover one each.
    /// </summary>
    [System.Serializable]
    private enum CameraType
    {
        Camera3D,
        Camera3DMiddle,
        Camera3DForeground,
		Camera3DAll,
    }

    protected override void LatterAction()
    {
        if (IsPlay == false)
        {
            switch (AnimCamera)
            {
                // Starts the same clip on the background camera as well.
                case CameraType.Camera3D:
                    DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.Default3D, AnimClip);
                    DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.Background3D, AnimClip);
                    break;
                case CameraType.Camera3DMiddle:
                    DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.Middle3D, AnimClip);
                    break;
                case CameraType.Camera3DForeground:
                    DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.Foreground3D, AnimClip);
                    break;
				case CameraType.Camera3DAll:
					DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, AnimClip);
					break;
			}
            InitLoopSetting();
            IsPlay = true;
        }

        // Checked on the same call that starts the clip.
        if (IsEnd() == true)
        {
            End();
        }
    }
    private bool IsEnd()
    {
        if (IsLoop == false)
        {
            return true;
        }

		return false;
    }

	/// <summary>
	/// The camera sets here must match those in LatterAction and OnDestroy, or a camera could stay
	/// looping.
	/// </summary>
	private void InitLoopSetting()
	{
		if (IsLoop == true)
		{
			switch (AnimCamera)
			{
				case CameraType.Camera3D:
					SetLoop(DRBattleUtility.Inst.Ref3DCameraObj, WrapMode.Loop);
					SetLoop(DRBattleUtility.Inst.Ref3DBackgroundCameraObj, WrapMode.Loop);
					break;
				case CameraType.Camera3DMiddle:
					SetLoop(DRBattleUtility.Inst.Ref3DMiddleCameraObj, WrapMode.Loop);
					break;
				case CameraType.Camera3DForeground:
					SetLoop(DRBattleUtility.Inst.Ref3DForegroundCameraObj, WrapMode.Loop);
					break;
				case CameraType.Camera3DAll:
					SetLoop(DRBattleUtility.Inst.Ref3DCameraObj, WrapMode.Loop);
					SetLoop(DRBattleUtility.Inst.Ref3DMiddleCameraObj, WrapMode.Loop);
					SetLoop(DRBattleUtility.Inst.Ref3DForegroundCameraObj, WrapMode.Loop);
					SetLoop(DRBattleUtility.Inst.Ref3DBackgroundCameraObj, WrapMode.Loop);
					break;
			}
		}
	}
	private void SetLoop(GameObject cameraObj, WrapMode wrap)
	{
		// Camera objects without DRCameraAnimCtrl are skipped.
		DRCameraAnimCtrl cameraAnim = cameraObj.GetComponent<DRCameraAnimCtrl>();
		if (cameraAnim != null)
		{
			cameraAnim.Anim.wrapMode = wrap;
        }
    }

	/// <summary>
	/// Resets the chosen cameras to Default even when IsLoop was off.
	/// </summary>
	private void OnDestroy()
	{
		switch (AnimCamera)
		{
			case CameraType.Camera3D:
				SetLoop(DRBattleUtility.Inst.Ref3DCameraObj, WrapMode.Default /*戻す*/);
				SetLoop(DRBattleUtility.Inst.Ref3DBackgroundCameraObj, WrapMode.Default /*戻す*/);
				break;
			case CameraType.Camera3DMiddle:
				SetLoop(DRBattleUtility.Inst.Ref3DMiddleCameraObj, WrapMode.Default /*戻す*/);
				break;
			case CameraType.Camera3DForeground:
				SetLoop(DRBattleUtility.Inst.Ref3DForegroundCameraObj, WrapMode.Default /*戻す*/);
				break;
			case CameraType.Camera3DAll:
				SetLoop(DRBattleUtility.Inst.Ref3DCameraObj, WrapMode.Default /*戻す*/);
				SetLoop(DRBattleUtility.Inst.Ref3DMiddleCameraObj, WrapMode.Default /*戻す*/);
				SetLoop(DRBattleUtility.Inst.Ref3DForegroundCameraObj, WrapMode.Default /*戻す*/);
				SetLoop(DRBattleUtility.Inst.Ref3DBackgroundCameraObj, WrapMode.Default /*戻す*/);
				break;
		}
	}
}
