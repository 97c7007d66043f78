/*
 * Shows the battle-start UI on enable, broadcasts the start message, and keeps or clears the
 * temporary action log depending on the resume flag. When players finish moving it starts the
 * initial wave phase and reveals the HP, face and frame objects. On disable it hides the UI and
 * removes its alpha and scale tweens.
 */
using UnityEngine;

public class DRBattleStartPhaseCtrl : DRPhaseCtrlBase {

    public GameObject RefQuestLabel;
    public GameObject RefDarkSprite;
    public GameObject RefHPLabel;
    public GameObject RefFace;
    public GameObject RefFrame;

    protected override void Start () {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        NGUITools.SetActive(RefPhaseUIObj, true);

        DRBattleUtility.Inst.BroadcastMessageForControllers("OnBattleStartStarted", SendMessageOptions.DontRequireReceiver);

        // The resume flag is consumed once, keeping the existing log; otherwise the temporary log
        // starts empty.
        if (DRBattleResumeManager.IsResumeActionlog)
        {
            DRBattleResumeManager.IsResumeActionlog = false;
        }
        else
        {
            DRTemporaryGameData.DRActionLogData.ClearTempActionLog();
        }
    }

    protected void TransInitialWave()
    {
        DRPhaseManager.Inst.StartInitialWavePhase();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        NGUITools.SetActive(RefPhaseUIObj, false);

        // Tweens are destroyed so the next enable starts without leftover tween components.
        TweenAlpha[] tweenAlphaArray = RefPhaseUIObj.GetComponentsInChildren<TweenAlpha>(true);
        foreach (TweenAlpha alpha in tweenAlphaArray)
        {
            Object.Destroy(alpha);
        }
        
        TweenScale[] tweenArray = RefPhaseUIObj.GetComponentsInChildren<TweenScale>(true);
        foreach (TweenScale tween in tweenArray)
        {
            Object.Destroy(tween);
        }
    }

    public void OnFinishedPlayerMove()
    {
        TransInitialWave();
        NGUITools.SetActive(RefHPLabel, true);
        NGUITools.SetActive(RefFace, true);
        NGUITools.SetActive(RefFrame, true);
    }

    protected override void Update()
    {
        base.Update();
    }

}
