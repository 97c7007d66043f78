/*
 * Keeps a system overlay that handles app pause and resume, a REC icon, and a queue of system
 * messages. Pausing registers local notifications. Resuming runs the date-change check only when
 * it is enabled, not ignored and not in the first scene. RegisterSystemMessage only enqueues text;
 * Update polls the queue each frame and shows one message at a time through a five-second alpha
 * tween. No further message is taken from the queue until OnFinishedSystemMessage clears the
 * showing flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRSystemUIManager : MonoBehaviour
{
    public GameObject RefCapturedModeObj;
    public GameObject RefRecModeObj;

    public TweenAlphaBRASALIO RefSystemMessageTweenAlpha;
    public UILabel RefSystemMessageLabel;
    public UISprite RefSystemMessageBackgroundSprite;

    private bool IsEnableDataChangeCheck = false;
    private bool IsIgnoreDataChangeCheck = false;
    private bool IsEnableDevelopCapturedModeText = false;
    private bool IsEnableRecIcon = false;
    private bool IsFirstScene = false;

    private bool IsEnableSystemMessage = false;
    private Queue<string> SystemMessageQueue = new Queue<string>();

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            DRCommonUIUtility.RegisterLocalNotification();
        }
        else
        {
            // Every guard must pass before the date check runs: it has to be enabled, not ignored
            // for the current transition, and not in the first scene.
            if (!IsEnableDataChangeCheck)
            {
                return;
            }

            if (IsIgnoreDataChangeCheck)
            {
                return;
            }

            if (IsFirstScene == false)
            {
                DRDateChangeCheck.Inst.CheckDateChange();
            }
        }
    }
		private void Start() {
			Orca.Configure ("YOUR_ORCA_APP_KEY", "YOUR_ORCA_SECRET_KEY");
		}

    private void Update()
    {
        DrawSystemMessage();
    }

    /// <summary>
    /// アプリケーションレジュームからの日時戻しチェック処理の有効・無効化
    /// </summary>
    /// <param name="isCheck"></param>
    /// <param name="isFirstScene"></param>
    public void EnableApplicationReturnDataChangeCheck(bool isCheck, bool isFirstScene)
    {
        IsEnableDataChangeCheck = isCheck;
        // Enabling or disabling the check also clears any earlier ignore request, so an ignore
        // does not carry over into the next setup.
        IsIgnoreDataChangeCheck = false;
        IsFirstScene = isFirstScene;
    }


    /// <summary>
    /// アプリケーションレジュームからの日時戻しチェック処理を無効化（一部の遷移用）
    /// </summary>
    /// <param name="isIgnore"></param>
    public void IgnoreApplicationReturnDataChangeCheck(bool isIgnore)
    {
        IsIgnoreDataChangeCheck = isIgnore;
    }

    /// <summary>
    /// 開発用撮影モードの表示
    /// </summary>
    /// <param name="isEnable"></param>
    public void EnableDevelopCapturedModeText(bool isEnable)
    {
        // The isEnable argument is not read; the flag and the captured-mode object are always
        // turned off.
        IsEnableDevelopCapturedModeText = false;

        if (RefCapturedModeObj != null)
        {
            RefCapturedModeObj.SetActive(false);
        }
    }

    /// <summary>
    /// REC表示
    /// </summary>
    /// <param name="isEnable"></param>
    public void EnableRecModeIcon(bool isEnable)
    {
        IsEnableRecIcon = isEnable;

        if (RefRecModeObj != null)
        {
            RefRecModeObj.SetActive(IsEnableRecIcon);

            // The REC icon is placed at y 415 while the captured-mode flag is set, and at y 460
            // otherwise.
            RefRecModeObj.transform.localPosition = IsEnableDevelopCapturedModeText ? new Vector3(0, 415f, 0) : new Vector3(0, 460f, 0);
        }
    }

    /// <summary>
    /// システムメッセージを流す
    /// </summary>
    /// <param name="message"></param>
    public void RegisterSystemMessage(string message)
    {
        SystemMessageQueue.Enqueue(message);
    }

    private void DrawSystemMessage()
    {
        // While a message is still showing, queued messages wait, so messages appear one after
        // another in the order they were registered.
        if (IsEnableSystemMessage)
        {
            return;
        }

        if (SystemMessageQueue.Count <= 0)
        {
            return;
        }

        IsEnableSystemMessage = true;

        // The font size is set before the text so that the label height read below is measured at
        // size 24.
        RefSystemMessageLabel.fontSize = 24;
        RefSystemMessageLabel.text = SystemMessageQueue.Dequeue().Replace("\\n", "\n");
        // The background is 13 units taller than the label; for example, a label 50 high gets a
        // background 63 high.
        int height = RefSystemMessageLabel.height + 13;
        RefSystemMessageBackgroundSprite.height = height;

        RefSystemMessageTweenAlpha.duration = 5f;

        // Resetting the tween first makes each message fade from its starting alpha, even if the
        // previous tween ended elsewhere.
        RefSystemMessageTweenAlpha.ResetToBeginning();
        RefSystemMessageTweenAlpha.Play(true);
    }

    private void OnFinishedSystemMessage()
    {
        IsEnableSystemMessage = false;
    }
}
