/*
 * Runs a scene's tutorial as a queue of conversation entries, where the entry at index 0 is always
 * the one being shown. StartTutorial registers a working list plus a backup copy per scene and
 * starts the ChangeTutorialData coroutine, either directly or after the window's open tween. That
 * coroutine applies the entry, clones the focus button and decoration objects onto the tutorial
 * layer, places arrows and the frame, and freezes game time. OnClickNextButton then undoes that
 * setup, removes the entry and starts the coroutine again for the next one. isChangingTutorial and
 * two one-shot permission flags decide which clicks are accepted between these two steps.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアルのUI関連マネージャー
/// </summary>
public class DRTutorialUIManager : MonoBehaviour
{
    /// <summary>
    /// Path relative to a Resources folder; CreateFeverArrow loads the prefab from it with
    /// Resources.Load on every call.
    /// </summary>
    private const string FeverArrowPrefabPath = "UI/Battle/Prefabs/BattleTutorialFeverArrow";
    //! チュートリアルのUIデータクラス
    public DRTutorialConversationData RefTutorialConversationData;

    //! チュートリアルのナビゲート用オブジェクト　主に会話文用を想定中
    public GameObject RefNextButtonObj;

    //! 画面を暗くするフェードオブジェクト
    public GameObject RefDarkFadeObj;

    //! すんべてのInputをマスクするオブジェクト
    public GameObject RefInputMaskObj;

    //! フォーカスオブジェクトを設置する位置
    public GameObject RefFocusButtonSpawnPointObj;

    //! 直指し矢印の回転と位置を管理するオブジェクト
    public GameObject RefFocusArrowRootObj;

    //! 直指し矢印オブジェクト
    public GameObject RefFocusArrowObj;

    //! チュートリアル用カメラ
    public Camera RefTutorialCamera;

    //! チュートリアルUIのルート
    public GameObject RefTutorialUI;

    //! スライド矢印の右
    public GameObject RefSlideRightArrow;

    //! スライド矢印の左
    public GameObject RefSlideLeftArrow;

    //! フォーカスUIの枠
    public UISprite RefFocusFrame;

    //! フィーバー演出チュートリアルの矢印
    public GameObject RefBattleTutorialFeverArrow;

    //! シーン名をKeyに管理するチュートリアルデータ
    Dictionary<string, List<DRTutorialData.TutorialConversationData>> SceneTutorialProgress = new Dictionary<string, List<DRTutorialData.TutorialConversationData>>();

    //! 現在のチュートリアルシーン
    string NowSceneTutorial = string.Empty;

    //! 生成したフォーカスの複製オブジェクト
    GameObject SpawnFocusButtonObj = null;

    //! フォーカスUIで指定したオブジェクトのリスト
    List<GameObject> SpawnDecoObjList = new List<GameObject>();

    //! フォーカスUIで指定したオブジェクトの参照元のリスト
    List<GameObject> SrcDecoObjList = new List<GameObject>();

    //! チュートリアルデータを切り替え中かどうか
    bool isChangingTutorial = false;

    //! 直指し矢印がExecの許可あったかどうか
    bool bAllowProgramExec = false;

    //! フォーカスプログラム実行の許可フラグ
    bool bAllowFocusObjectExec = false;

    //! このフレームで Position のアニメーション(TweenPosition)が完了したかどうか
    bool isFinishTweenPosition = false;

    //! フィーバーアローのオブジェクトを格納
    GameObject feverArrowObject;

    // ***************************************************************************
            
    /// <summary>
    /// チュートリアル開始処理
    /// </summary>
	public void StartTutorial(string sceneName, List<DRTutorialData.TutorialConversationData> conversationDataList)
    {
        // ConversationTextの内容を書き換える必要があるので　書き換えたものを登録
        foreach (var conversation in conversationDataList)
        {
            // Runs on every call, including when the scene is already registered and this list is
            // ignored below.
            conversation.UpdateConversationText();
        }

        // 指定したシーンのチュートリアルデータがまだ登録されていなければ　登録してバックアップも用意する
        if (SceneTutorialProgress.ContainsKey(sceneName) == false) {
            // A second call with the same scene name keeps the existing queues, so a resumed scene
            // continues from its remaining entries.
            SceneTutorialProgress.Add(sceneName, conversationDataList);
            // new List copies the element references into a separate list, so removing entries
            // from the working queue leaves the backup at full length.
            SceneTutorialProgress.Add(sceneName + "BackUp", new List<DRTutorialData.TutorialConversationData>(conversationDataList));
        }

        NowSceneTutorial = sceneName;
        // Setup happens before the window opens, because the open tween and its callback read the
        // entry stored in RefTutorialConversationData.
        RefTutorialConversationData.SetupNextTutorialData(SceneTutorialProgress[NowSceneTutorial][0]);
        if( SceneTutorialProgress[NowSceneTutorial][0].ConversationText != string.Empty ) {
            // With text, the coroutine starts only from OnFinishedStartTutorialTween after the
            // slide-in; with empty text, the branch below starts it at once. Only one of the two
            // paths runs for a given first entry.
            RefTutorialConversationData.OpenConversationWindow(
                SceneTutorialProgress[NowSceneTutorial][0] // スライドインアニメーション等に使う必要のあるものはRefTutorialConversationDataに退避しているので
                , OnFinishedStartTutorialTween             // ここでの退避したデータを使うのは危険
             );
        }

        RefInputMaskObj.SetActive(SceneTutorialProgress[NowSceneTutorial][0].UseInputMask);

        if ( SceneTutorialProgress[NowSceneTutorial][0].ConversationText == string.Empty ) {
            StartCoroutine("ChangeTutorialData", SceneTutorialProgress[NowSceneTutorial][0].Delaytime );
        }
	}

    /// <summary>
    /// S#のやり直しをしたチュートリアルデータをリセットする
    /// </summary>
	public void RestartTutorial()
    {
        // Refills the working queue from the backup in the same order. When
        // DestroyTutorialConversationData has trimmed the backup at an interim-save entry, the
        // restart resumes there and not at the scene's first entry.
        RefTutorialUI.SetActive(true);

        SceneTutorialProgress[NowSceneTutorial].Clear();
        for (int i = 0; i < SceneTutorialProgress[NowSceneTutorial + "BackUp"].Count; i++) {
            SceneTutorialProgress[NowSceneTutorial].Add(SceneTutorialProgress[NowSceneTutorial + "BackUp"][i]);
        }

        RefTutorialConversationData.SetupNextTutorialData(SceneTutorialProgress[NowSceneTutorial][0]);
        // Unlike StartTutorial, the conversation window is not reopened here; the coroutine is
        // started directly with the first entry's delay.
        StartCoroutine("ChangeTutorialData", SceneTutorialProgress[NowSceneTutorial][0].Delaytime);
    }

    /// <summary>
    /// フォーカスの次へボタンが押された時の処理
    /// </summary>
	public void OnClickNextButtonByFocusObj()
    {
        // A call during a fade is only logged; the click still goes ahead.
        if (!RefTutorialConversationData.IsEndFade())
        {
            Debug.LogWarning("OnClickNextButton called while conversation fade.");
        }

        // Grants the permission that OnClickNextButton checks for focus-button entries and
        // consumes straight away.
        bAllowFocusObjectExec = true;

		OnClickNextButton();
	}

    /// <summary>
    /// 次へボタンが押された時の処理
    /// </summary>
	public void OnClickNextButton()
    {
        // ============================= for disuse Focus Obj ============================= 
        if (SceneTutorialProgress[NowSceneTutorial][0].UseFocusButton)
        {
            // Focus-button entries accept only calls made through OnClickNextButtonByFocusObj; the
            // flag is cleared once it is used.
            if (!bAllowFocusObjectExec)
            {
                Debug.LogWarning("OnClickNextButton called without bAllowFocusObjectExec.");
                return;
            }
            bAllowFocusObjectExec = false;
        }
        // ================================================================================

        // ============================= for Null Exec ============================= 
        if ( SceneTutorialProgress[NowSceneTutorial][0].UseFocusButton && ( SpawnFocusButtonObj == null ) )
        {
            Debug.LogWarning("OnClickNextButton called without SpawnFocusButtonObj.");
            return;
        }
        // ================================================================================

        // ============================= for Program Exec ============================= 
        if ( ( SceneTutorialProgress[NowSceneTutorial][0].UseNextButton == false ) 
            && ( SceneTutorialProgress[NowSceneTutorial][0].UseFocusButton == false ) )
        {
            // An entry with neither button advances only after AllowProgramExec has been called
            // once for it.
            if ( bAllowProgramExec == false )
            {
                Debug.LogWarning("OnClickNextButton called without bAllowProgramExec.");
                return;
            }
            bAllowProgramExec = false;
        }
        // ================================================================================

        if (isChangingTutorial)
        {
            Debug.LogWarning("OnClickNextButton called while isChangingTutorial.");
            return;
        }

        // 切り替え中フラグをOn
        isChangingTutorial = true;

        // Must run before the entry is removed, because it reads the same stop flags from entry 0
        // that SetUpGameTime applied.
        ResetGameTime();

        // ボタンシーケンスの宣言後　ちょっとゲームが動いている描写があったほうがプレイヤー意識が向かない
        // そのため　↑　の処理でポーズ解除　↓　の処理でボタンシーケンス
        DisableButtons();

        // A HideConversation entry ends the conversation. The window closes, and
        // FinishTutorialConversation removes the entry only after the close animation, so no
        // further coroutine is started.
        if ( SceneTutorialProgress[NowSceneTutorial][0].HideConversation )
        {
            RefDarkFadeObj.SetActive(false);
            RefInputMaskObj.SetActive(false);
            RefTutorialConversationData.DisableTouchIcon();

            CallNextButtonAdditionalMessage(DRTutorialData.EventType.End);

            // 会話部分を隠す演出が終わったら　チュートリアル会話は完了のはず
            RefTutorialConversationData.CloseConversationWindow(
                FinishTutorialConversation        // 終了処理
            );
        } else {
            // 次のデータが会話データだった場合(会話の移動要求があった場合　現在はPositionYだけ)
            bool bNextIsConversation = false;
            // Compares the current and next PosY before the removal below; with one entry left
            // there is no next entry and the window is not moved.
            if (SceneTutorialProgress[NowSceneTutorial].Count > 1) {
                bNextIsConversation = SceneTutorialProgress[NowSceneTutorial][0].PosY != SceneTutorialProgress[NowSceneTutorial][1].PosY;
            }

            CallNextButtonAdditionalMessage(DRTutorialData.EventType.End);
            // After this call the next entry sits at index 0, and every later read in this method
            // refers to it.
            DestroyTutorialConversationData();
            RefTutorialConversationData.SetupNextTutorialData(SceneTutorialProgress[NowSceneTutorial][0]);

            // A PosY change moves the window first, and its tween callback starts the coroutine.
            // Otherwise the coroutine starts now. For example, PosY 200 followed by -150 takes the
            // move path.
            if ( bNextIsConversation ) {
                RefTutorialConversationData.MoveConversationWindow(
                    SceneTutorialProgress[NowSceneTutorial][0].PosY        // 新しいPosY位置
                    , OnFinishedStartTutorialTween                         // トゥイーン終了時のコールバック
                 );
            } else {
                StartCoroutine("ChangeTutorialData", SceneTutorialProgress[NowSceneTutorial][0].Delaytime);
            }
        }
    }

    /// <summary>
    /// コンバセーション移動完了後をトリガーにデータ離脱のタイミングを合わせる
    /// </summary>
    public void OnFinishedStartTutorialTween()
    {
        // Reads the delay of whichever entry is at index 0 when the tween finishes.
        StartCoroutine("ChangeTutorialData", SceneTutorialProgress[NowSceneTutorial][0].Delaytime);
    }

    /// <summary>
    /// 現在表示中のチュートリアルデータを削除する
    /// </summary>
    public void DestroyTutorialConversationData()
    {
        // 中間セーブが必要ならBackUp側も削除しなければならない
        if (SceneTutorialProgress[NowSceneTutorial][0].bNeedInterimSave && SceneTutorialProgress[NowSceneTutorial + "BackUp"] != null)
        {
            // Runs before the head is removed, so the backup is trimmed to exactly the remaining
            // queue including the current entry. For example, a backup of 10 and a working queue
            // of 7 gives CutCount 3: the backup drops its first 3 and starts at this entry, then
            // the working queue falls to 6.
            int CutCount = SceneTutorialProgress[NowSceneTutorial + "BackUp"].Count - SceneTutorialProgress[NowSceneTutorial].Count; 

            SceneTutorialProgress[NowSceneTutorial + "BackUp"].RemoveRange(0, CutCount);
        }
        // Removes the current head; callers then use index 0 as the next entry.
        SceneTutorialProgress[NowSceneTutorial].RemoveAt(0);
    }

    /// <summary>
    /// 動的（コードで追加）にチュートリアルの内容を設定し直し
    /// </summary>
    public void ResetTutorialData(string sceneName, List<DRTutorialData.TutorialConversationData> conversationDataList)
    {
        // Only a scene that StartTutorial has already registered can be replaced; an unknown name
        // is ignored without a message.
        if( SceneTutorialProgress.ContainsKey(sceneName) == false )
        {
            return;
        }
        // The list object is kept and refilled in place, and the backup is left unchanged, so a
        // later RestartTutorial goes back to the backup contents.
        SceneTutorialProgress[sceneName].Clear();
        for (int i = 0; i < conversationDataList.Count; i++)
        {
            SceneTutorialProgress[sceneName].Add(conversationDataList[i]);
        }
    }
    
    /// <summary>
    /// Focusがついていない場合で　Nextボタンを消した場合はプログラムで許可を取る必要がある
    /// </summary>
    public void AllowProgramExec()
    {
        // Covers a single advance only, because OnClickNextButton clears the flag as soon as it
        // accepts the click.
        bAllowProgramExec = true;
    }

    /// <summary>
    /// 直指し矢印の位置を設定
    /// </summary>
    public void SetFocusArrowPosition( Vector3 localpos )
    {
        // Sets the local position of the root only; the next SetUpFocusArrow call overwrites it
        // from the entry data.
        RefFocusArrowRootObj.transform.localPosition = localpos;
    }

    /// <summary>
    /// チュートリアルの会話枠の色を変える
    /// </summary>
    public void SetTutorialWindowColor( Color newcolor )
    {
        // The same color goes to both the window background and the face icon.
        RefTutorialConversationData.RefWindowBackground.color = newcolor;
        RefTutorialConversationData.RefFaceIconTexture.color = newcolor;
    }
	
    /// <summary>
    /// チュートリアルをスライドインさせる
    /// </summary>
	public void SlideInTutorial()
    {
        // Passes no callback, so unlike StartTutorial this does not start ChangeTutorialData.
        RefTutorialConversationData.OpenConversationWindow(SceneTutorialProgress[NowSceneTutorial][0], null);
    }
    
    /// <summary>
    /// チュートリアルをスライドアウトさせる
    /// </summary>
    public void SlideOutTutorial()
    {
        // Passes no callback, so the current entry is not removed, unlike the HideConversation
        // path.
        RefTutorialConversationData.CloseConversationWindow(null);
    }

    /// <summary>
    /// チュートリアルのテキストをフェードインさせる
    /// </summary>
    public void FadeInText()
    {
        RefTutorialConversationData.FadeInText();
    }

    /// <summary>
    /// テキストをクリアする
    /// </summary>
    public void ClearTutorialText()
    {
        RefTutorialConversationData.ClearText();
    }

    /// <summary>
    /// チュートリアルデータが終了したか保持しているチュートリアルデータが無ければTrueを返す
    /// </summary>
    public bool IsEndTutorialData()
    {
        bool bEndTutorial = false;

        // An empty queue also sets fullPrinevoIsTutorialEnd on GARVONO.JALMEVIODataObject, so each
        // call that returns true repeats that side effect.
        if (SceneTutorialProgress[NowSceneTutorial].Count <= 0)
        {
            GARVONO.JALMEVIODataObject.fullPrinevoIsTutorialEnd = true;
            bEndTutorial = true;
        }

        return bEndTutorial;
    }

    /// <summary>
    /// フォーカスオブジェクトに設定したオブジェクトを複製してスポーンさせ追加のデータを設定する関数
    /// </summary>
    public GameObject CreateSpawnDecoObj(GameObject src)
    {
        // The source is hidden and the clone shown in its place; DestroySpawnDecoObjList reverses
        // this.
        GameObject TargetObj = InstantiateTutorialObjectCopy(src, RefFocusButtonSpawnPointObj.transform);

        TargetObj.SetActive(true);
        src.SetActive(false);

        // Both lists are appended together, which keeps clone i paired with source i.
        SpawnDecoObjList.Add(TargetObj);
        SrcDecoObjList.Add(src);

        return TargetObj;
    }

    /// <summary>
    /// TweenPosition 終了時に呼び出すコールバック
    /// </summary>
    public void OnFinishTweenPosition()
    {
        isFinishTweenPosition = true;
    }

    /// <summary>
    /// チュートリアル矢印を出す
    /// </summary>
    public void CreateFeverArrow()
    {
        // Each call loads and instantiates again under the tutorial UI root; the field keeps only
        // the newest instance, and that is the one RemoveFeverArrow destroys.
        GameObject prefab = Resources.Load<GameObject>(FeverArrowPrefabPath);
        feverArrowObject = DRUtility.Instantiate(prefab, RefTutorialUI.transform);
    }
    /// <summary>
    /// チュートリアル矢印を消す
    /// </summary>
    public void RemoveFeverArrow()
    {
        // Destroys only the instance from the latest CreateFeverArrow call.
        Destroy(feverArrowObject);
    }

    #region Private Method群
    /// <summary>
    /// チュートリアルのデータを切り替え
    /// </summary>
    IEnumerator ChangeTutorialData(float DelayTime)
    {
        // Blocks all input for the whole switch; the entry's own UseInputMask value is applied
        // again at the end.
        RefInputMaskObj.SetActive(true);
        RefTutorialConversationData.DisableTouchIcon();
        RefTutorialConversationData.ChangeNaviIcon(SceneTutorialProgress[NowSceneTutorial][0]);

        if (DelayTime > 0.0f)
        {
            // Skipped for zero or negative delays, so those entries are applied in the same frame.
            yield return new WaitForSeconds(DelayTime);
        }

        RefTutorialConversationData.ChangeTutorialData(SceneTutorialProgress[NowSceneTutorial][0]);


        // The touch icon is shown only for plain next-button entries; focus-button entries are
        // advanced by tapping the clone instead.
        if (SceneTutorialProgress[NowSceneTutorial][0].UseNextButton && !SceneTutorialProgress[NowSceneTutorial][0].UseFocusButton)
        {
            RefTutorialConversationData.EnableTouchIcon();
        }
        else
        {
            RefTutorialConversationData.DisableTouchIcon();
        }

        // Start events fire before the focus object is inspected, so listeners can start the tween
        // that the wait below depends on.
        CallNextButtonAdditionalMessage(DRTutorialData.EventType.Start);

        // Positionの移動アニメーションがあるのであれば終わらせてから表示
        isFinishTweenPosition = true;
        TweenPosition tweenPosition = null;
        GameObject focusObj = null;

        // The scene is matched by substring. Each scene family finds the TweenPosition at a
        // different level: the parent of the focus object, its grandparent, or the object itself.
        // The first two families only wait when the entry has the named Start event.
        if (NowSceneTutorial.Contains("MainQuestCategoryScene") || NowSceneTutorial.Contains("MainQuestGroupScene"))
        {
            if (CheckTargetTimingContainsFunctionName(SceneTutorialProgress[NowSceneTutorial][0].CallEvents, DRTutorialData.EventType.Start, "SelectFirstQuestGroup"))
            {
                focusObj = SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj;
                tweenPosition = focusObj.transform.parent.GetComponent<TweenPosition>();
            }
        }
        else if (NowSceneTutorial.Contains("QuestSelectScene"))
        {
            if (CheckTargetTimingContainsFunctionName(SceneTutorialProgress[NowSceneTutorial][0].CallEvents, DRTutorialData.EventType.Start, "SelectFirstQuest"))
            {
                focusObj = SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj;
                tweenPosition = focusObj.transform.parent.GetComponent<TweenPosition>();
            }
        }
        else if (NowSceneTutorial.Contains("QuestHelperSelectScene"))
        {
            focusObj = SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj;
            tweenPosition = focusObj.transform.parent.transform.parent.GetComponent<TweenPosition>();
        }
        else if (NowSceneTutorial.Contains("QuestSortieConfirmationScene"))
        {
            focusObj = SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj;
            tweenPosition = focusObj.GetComponent<TweenPosition>();
        }

        // A TweenPosition that is disabled counts as already finished, so the flag stays true and
        // the wait is skipped.
        if (tweenPosition != null && tweenPosition.enabled == true)
        {
            // このオブジェクトに Position のアニメーション完了時のイベント通知を登録
            tweenPosition.eventReceiver = this.gameObject;
            tweenPosition.callWhenFinished = "OnFinishTweenPosition";
            isFinishTweenPosition = false;  // フラグリセット
        }

        // Polls until the tween calls OnFinishTweenPosition through eventReceiver and
        // callWhenFinished.
        while (isFinishTweenPosition == false) {
            yield return new WaitForSeconds(0.1f);
        }

        // 後続の挙動に影響を与えないように登録解除
        if (tweenPosition != null)
        {
            // Clears the callback so that later runs of the same tween do not set the flag.
            tweenPosition.eventReceiver = null;
            tweenPosition.callWhenFinished = null;
        }

        // Starts from a disabled next button; only the UseNextButton branch turns it back on.
        DisableNextButton();

        bool bSetupAllowAndFrame = false;

        #region ========================== for use Next Button ==========================
        if (SceneTutorialProgress[NowSceneTutorial][0].UseNextButton)
        {
            EnableNextButton();

            // フォーカスされるオブジェクトのスポーン
            if ( SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj )
            {
                // On next-button entries the clone is for display only; its handlers are not
                // rewired, and the next button advances the tutorial.
                SpawnFocusButtonObj = InstantiateTutorialObjectCopy(
                    SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj, 
                    RefFocusButtonSpawnPointObj.transform);
            }

            bSetupAllowAndFrame = true;
        }
        #endregion
        #region ========================== for disuse Next Button ==========================
        else if (SceneTutorialProgress[NowSceneTutorial][0].UseFocusButton)
        {
            // フォーカスされるオブジェクトのスポーン
            SpawnFocusButtonObj = InstantiateTutorialObjectCopy(
                SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj, 
                RefFocusButtonSpawnPointObj.transform);

            // フォーカスオブジェクトの種類を限定する
            bool IsUsePress = false;
            // These components are read before the changes below, because they decide whether the
            // added handler fires on press or on click.
            UIButton uiButton = SpawnFocusButtonObj.GetComponent<UIButton>();
            DRUISendMessage uiSendMessageComponent = SpawnFocusButtonObj.GetComponent<DRUISendMessage>();
            UIEventTrigger uiEventTrigger = SpawnFocusButtonObj.GetComponent<UIEventTrigger>();
            UIButtonMessage[] uiButtonMessages = SpawnFocusButtonObj.GetComponents<UIButtonMessage>();

            //　UIButtonMessage Onpressでメソッドを上書きしていた場合Trueにする
            int ClickButtonCount = 0;
            int PressButtonCount = 0;
            for(int i = 0; i<uiButtonMessages.Length;i++)
            {
                if (uiButtonMessages[i].trigger == UIButtonMessage.Trigger.OnClick)
                {
                    ClickButtonCount++;
                }
                if (uiButtonMessages[i].trigger == UIButtonMessage.Trigger.OnPress)
                {
                    PressButtonCount++;
                }
            }
            // Press mode is used only when the UIButtonMessages include at least one OnPress and
            // no OnClick. For example, one OnPress and zero OnClick gives press, while one of each
            // gives click.
            IsUsePress = ClickButtonCount <= 0 && PressButtonCount > 0 ? true : false;

            if (IsUsePress == false)
            {
                // Without that, press mode also applies when a DRUISendMessage uses OnPress or
                // when any UIEventTrigger is present.
                IsUsePress = (uiSendMessageComponent != null && uiSendMessageComponent.trigger == DRUISendMessage.Trigger.OnPress) || uiEventTrigger != null;
            }

            // ボタン オブジェクトに設定されている処理をいったん鎮火
            foreach(UIButtonMessage buttonMessage in uiButtonMessages)
            {
                // Every UIButtonMessage on the clone is emptied, so none of its copied messages
                // reaches its old target.
                buttonMessage.target = null;
				buttonMessage.functionName = string.Empty;
			}

            // 複製したオブジェクトに登録されている動作も鎮火
            for (int i = 0; i < SceneTutorialProgress[NowSceneTutorial][0].CallEvents.Count; i++)
            {
                if (SceneTutorialProgress[NowSceneTutorial][0].CallEvents[i].Timing == DRTutorialData.EventType.PushButton )
                {
                    // The UIButton or UIEventTrigger is removed only when it calls a method that
                    // the entry also lists as a PushButton event. That method then runs once,
                    // through CallNextButtonAdditionalMessage in DisableButtons, and not a second
                    // time from the clone.
                    if( uiButton != null && uiButton.onClick.Find((EventDelegate data) => data.methodName == SceneTutorialProgress[NowSceneTutorial][0].CallEvents[i].FunctionName ) != null )
                    {
                        Destroy(uiButton);
                    }
                    if( uiEventTrigger != null && uiEventTrigger.onPress.Find((EventDelegate data) => data.methodName == SceneTutorialProgress[NowSceneTutorial][0].CallEvents[i].FunctionName) != null )
                    {
                        Destroy(uiEventTrigger);
                    }
                }
            }

            // 次へボタンが押された時の処理を登録
            UIButtonMessage nextButtonMessage = SpawnFocusButtonObj.AddComponent<UIButtonMessage>();
            // This is now the clone's only active message: it routes the tap to
            // OnClickNextButtonByFocusObj, which sets the permission OnClickNextButton needs.
            nextButtonMessage.target = this.gameObject;
            nextButtonMessage.functionName = "OnClickNextButtonByFocusObj";
            nextButtonMessage.trigger = IsUsePress ? UIButtonMessage.Trigger.OnPress : UIButtonMessage.Trigger.OnClick;

            // 空ColliderにUIWidgetコンポーネントがないとメソッドが実行できない
            // Use ColliderがチェックされていないためResetFocusArrow()内での処置が出来ないための措置
            SpawnFocusButtonObj.AddComponent<UIWidget>();


            // フォーカスUIで指定したオブジェクトのスポーン
            foreach (GameObject obj in SceneTutorialProgress[NowSceneTutorial][0].DecoObjList)
            {
                // Each decoration object is cloned onto the spawn point and its source is hidden;
                // all of them are restored in DisableButtons.
                CreateSpawnDecoObj( obj );
            }

            bSetupAllowAndFrame = true;
        }
        #endregion

        // The arrows and the frame are set up only for entries with a next or focus button; for
        // other entries they stay in the hidden state DisableButtons left them in.
        if( bSetupAllowAndFrame ) {
            SetUpFocusArrow();
            SetUpFocusFrame();
            SetUpSlideArrow(RefSlideRightArrow, SceneTutorialProgress[NowSceneTutorial][0].SlideRightArrowPos, SceneTutorialProgress[NowSceneTutorial][0].UseRightSlideArrow, SceneTutorialProgress[NowSceneTutorial][0].SlideRightArrowStretchLen, false);
            SetUpSlideArrow(RefSlideLeftArrow, SceneTutorialProgress[NowSceneTutorial][0].SlideLeftArrowPos, SceneTutorialProgress[NowSceneTutorial][0].UseLeftSlideArrow, SceneTutorialProgress[NowSceneTutorial][0].SlideLeftArrowStretchLen, true);
        }

        // Freezes time for the new entry; it has to match the ResetGameTime call that
        // OnClickNextButton makes while this entry is still at index 0.
        SetUpGameTime();
        RefDarkFadeObj.SetActive(SceneTutorialProgress[NowSceneTutorial][0].UseDarkFade);
        RefInputMaskObj.SetActive(SceneTutorialProgress[NowSceneTutorial][0].UseInputMask);

        // 切り替え中フラグをOff
        isChangingTutorial = false;

        // LateStart events fire after time, fade and mask are set up, so listeners see the
        // finished state.
        CallNextButtonAdditionalMessage(DRTutorialData.EventType.LateStart);

        if(SpawnFocusButtonObj)
        {
            // The clone is shown first, and the source is hidden only after a frame has ended.
            // This way the button stays visible without a gap between the two.
            SpawnFocusButtonObj.SetActive(true);
            yield return new WaitForEndOfFrame();
            SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj.SetActive(false);
        }
	}

    /// <summary>
    /// 指定したタイミングで指定した名前のメソッドが呼び出されるかどうか
    /// </summary>
    /// <param name="funcList">呼び出し対象のメソッドファンクション</param>
    /// <param name="timing">呼び出されるタイミング</param>
    /// <param name="functionName">メソッドの名前</param>
    /// <returns>呼び出される場合はTrue 呼び出されない場合はFalse</returns>
    private bool CheckTargetTimingContainsFunctionName(List<DRTutorialData.TutorialEventFunction> funcList, DRTutorialData.EventType timing, string functionName)
    {
        bool bReturn = false;
        // Checks every entry, with no early exit. An empty list returns false.
        foreach(var data in funcList ) {
            if( data.Timing == timing && data.FunctionName == functionName ) {
                bReturn = true;
            }
        }
        return bReturn;
    }

    /// <summary>
    /// スライダーなどが含まれたオブジェクトを複製し余分なデータを削除して設置
    /// </summary>
    private GameObject InstantiateTutorialObjectCopy(GameObject srcObj, Transform srcTransform)
    {
        // コピー対象がスライダーであった場合値を変えずに複製した後で元に戻す
        UISlider slider = srcObj.GetComponent<UISlider>();
        // The source slider is forced to 1 for the copy and then both source and clone get the
        // saved value back. For example, a value of 0.3 becomes 1 during Instantiate and ends as
        // 0.3 on both.
        float savedSliderValue = 1f;
        if ( slider ) {
            savedSliderValue = slider.value;
            slider.value = 1f;
        }

        // 複製
        GameObject copyObj = DRUtility.Instantiate(srcObj, srcTransform);

        // レイヤーを「System」にして表示されるようにする
        int SystemLayer = LayerMask.NameToLayer( "System" );
        // The root gets the layer here because ChangeAllTreeLayer only walks the children.
        copyObj.layer = SystemLayer;
        ChangeAllTreeLayer( copyObj.transform, SystemLayer );

        // 戻す
        if ( slider ) {
            slider.value = savedSliderValue;
            if( copyObj.GetComponent<UISlider>() ) {
                copyObj.GetComponent<UISlider>().value = savedSliderValue;
            }
        }

        // スライダーの〜などは値を戻してもアニメーションしてしまっている場合があるので
        // その結果を引き継がないように元のオブジェクトのスクリーン位置から移動させる
        if ( SceneTutorialProgress[NowSceneTutorial][0].UseCalcScreenPos ) {
            Camera calcCamera = null;
            if( SceneTutorialProgress[NowSceneTutorial][0].CalcCamera ) {
                calcCamera = SceneTutorialProgress[NowSceneTutorial][0].CalcCamera;
            }
            else {
                calcCamera = DRPhaseManager.Inst.Ref2DCommonUICamera;
            }

            Vector3 screenPos = calcCamera.WorldToScreenPoint(srcObj.transform.position);
            copyObj.transform.position = RefTutorialCamera.ScreenToWorldPoint(screenPos);
            copyObj.transform.localPosition = new Vector3(copyObj.transform.localPosition.x, copyObj.transform.localPosition.y, -300);
        }

        // コンポーネント削除
        PreRuntimePoolItem poolItem = copyObj.GetComponent<PreRuntimePoolItem>();
        if ( poolItem ) {
            // Removed so the clone is not handled as pooled; Destroy takes effect at the end of
            // the frame.
            Destroy(poolItem);
        }

        // ドラッグスクロールしてしまうと　オブジェクトの座標が戻ってしまうのでここでは不許可
        UIDragScrollView dragScrollView = copyObj.GetComponent<UIDragScrollView>();

        if ( dragScrollView ) {
            Destroy(dragScrollView);
        }
        return copyObj;
    }

    /// <summary>
    /// 指定した親以下のTransformのレイヤーを変える再帰処理
    /// </summary>
    private void ChangeAllTreeLayer( Transform srcTransform, int layerNo )
    {
        // Depth-first over every descendant; the root passed in is left unchanged.
        foreach( Transform child in srcTransform ) {
            child.gameObject.layer = layerNo;
            ChangeAllTreeLayer( child, layerNo );
        }
    }

    /// <summary>
    /// ゲーム内の動きを止める
    /// </summary>
    private void SetUpGameTime()
    {
        // An empty queue leaves time untouched, so the next line never reads a missing entry.
        if( SceneTutorialProgress[NowSceneTutorial].Count <= 0 )
        {
            return;
        }

        // StopAllTime overrides the group flags, which are then not read. Otherwise each flagged
        // DRTime group is set to 0 and unflagged groups are left as they are.
        if ( SceneTutorialProgress[NowSceneTutorial][0].StopAllTime ) {
            Time.timeScale = 0.0f;
        }
        else {
            if( SceneTutorialProgress[NowSceneTutorial][0].StopPlayerUnit ) {
                DRTime.SetTimeScale(DRTime.Group.PlayerUnit, 0.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopEnemyUnit ) {
                DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 0.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopPlayerShot ) {
                DRTime.SetTimeScale(DRTime.Group.PlayerShot, 0.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopEnemyShot ) {
                DRTime.SetTimeScale(DRTime.Group.EnemyShot, 0.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopItem ) {
                DRTime.SetTimeScale(DRTime.Group.Item, 0.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopOther ) {
                DRTime.SetTimeScale(DRTime.Group.Other, 0.0f);
            }
        }
    }

    /// <summary>
    /// ゲーム内の動きを元に戻す
    /// </summary>
    private void ResetGameTime()
    {
        // Mirrors SetUpGameTime using the same entry's flags, so only the groups stopped for this
        // entry go back to 1.
        if( SceneTutorialProgress[NowSceneTutorial].Count <= 0 )
        {
            return;
        }

        if ( SceneTutorialProgress[NowSceneTutorial][0].StopAllTime ) {
            Time.timeScale = 1.0f;
        }
        else {
            if( SceneTutorialProgress[NowSceneTutorial][0].StopPlayerUnit ) {
                DRTime.SetTimeScale(DRTime.Group.PlayerUnit, 1.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopEnemyUnit ) {
                DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 1.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopPlayerShot ) {
                DRTime.SetTimeScale(DRTime.Group.PlayerShot, 1.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopEnemyShot ) {
                DRTime.SetTimeScale(DRTime.Group.EnemyShot, 1.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopItem ) {
                DRTime.SetTimeScale(DRTime.Group.Item, 1.0f);
            }
            if ( SceneTutorialProgress[NowSceneTutorial][0].StopOther ) {
                DRTime.SetTimeScale(DRTime.Group.Other, 1.0f);
            }
        }
    }

    /// <summary>
    /// 全ボタンを無効化する
    /// </summary>
    private void DisableButtons()
    {
        // On next-button entries the clone exists only when FocusButtonObj is set, so it is
        // destroyed only in that case. Focus-button entries always have a clone. Both kinds fire
        // their PushButton events here.
        if (SceneTutorialProgress[NowSceneTutorial][0].UseNextButton)
        {
            // フォーカスボタン生成オブジェクトを削除
            if(SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj)
            {
                DestroySpawnFocusButtonObj();
            }

            // 生成したフォーカス判定用のオブジェクトを削除
            DestroySpawnDecoObjList();
            CallNextButtonAdditionalMessage(DRTutorialData.EventType.PushButton);
        }
        else if (SceneTutorialProgress[NowSceneTutorial][0].UseFocusButton)
        {
            // フォーカスボタン生成オブジェクトを削除
            DestroySpawnFocusButtonObj();

            // 生成したフォーカス判定用のオブジェクトを削除
            DestroySpawnDecoObjList();
            CallNextButtonAdditionalMessage(DRTutorialData.EventType.PushButton);
        }
        else
        {
            // Entries with no button have no focus clone, so only the decoration clones are
            // cleaned up, and no PushButton events fire.
            DestroySpawnDecoObjList();
        }

        DisableNextButton();

        // The arrow and the frame are hidden on every advance; SetUpFocusArrow and SetUpFocusFrame
        // show them again when needed.
        RefFocusArrowObj.SetActive(false);
        RefFocusFrame.gameObject.SetActive(false);
    }
	
    /// <summary>
    /// 生成したフォーカスの複製オブジェクトを削除
    /// </summary>
    private void DestroySpawnFocusButtonObj()
    {
        // Clearing the field lets OnClickNextButton and the end of ChangeTutorialData see that no
        // clone is left.
        Destroy(SpawnFocusButtonObj);
        SpawnFocusButtonObj = null;

        // 複製元を戻す
        SceneTutorialProgress[NowSceneTutorial][0].FocusButtonObj.SetActive(true);
    }

    /// <summary>
    /// 生成したフォーカス判定用のオブジェクトを削除
    /// </summary>
    private void DestroySpawnDecoObjList()
    {
        // The count is read once, and both lists are indexed with the same i, so they must have
        // the same length.
        for( int i = 0,Count = SpawnDecoObjList.Count; i < Count; ++i )
        {
            Destroy(SpawnDecoObjList[i]);

            // 複製元を戻す
            SrcDecoObjList[i].SetActive(true);
        }

        // リストの要素をクリア
        SpawnDecoObjList.Clear();
        SrcDecoObjList.Clear();
    }

    /// <summary>
    /// 「次へ」ボタンを有効化する
    /// </summary>
    private void EnableNextButton()
    {
        // A missing collider or label is skipped, so a next button without one of them only
        // changes what it has.
        var BoxCollider = RefNextButtonObj.GetComponent<BoxCollider2D>();

        if (BoxCollider)
        {
            BoxCollider.enabled = true;
        }

        // GetComponentInChildren also checks the button object itself before its children, and
        // only the first UILabel found is changed.
        var NaviIcon = RefNextButtonObj.GetComponentInChildren<UILabel>();

        if (NaviIcon)
        {
            NaviIcon.enabled = true;
        }
    }
	
    /// <summary>
    /// 「次へ」ボタンを無効化する
    /// </summary>
    private void DisableNextButton()
    {
        // Turning off the collider and the label together stops taps and hides the navigation
        // text.
        var BoxCollider = RefNextButtonObj.GetComponent<BoxCollider2D>();

        if (BoxCollider)
        {
            BoxCollider.enabled = false;
        }

        var NaviIcon = RefNextButtonObj.GetComponentInChildren<UILabel>();

        if (NaviIcon)
        {
            NaviIcon.enabled = false;
        }
    }

    /// <summary>
    /// 次へボタンが押された時に呼ぶイベント関数
    /// </summary>
    private void CallNextButtonAdditionalMessage(DRTutorialData.EventType Timing)
    {
        // Events fire in list order, and only those whose Timing matches the argument.
        for (int i = 0; i < SceneTutorialProgress[NowSceneTutorial][0].CallEvents.Count; ++i)
        {
            if (Timing == SceneTutorialProgress[NowSceneTutorial][0].CallEvents[i].Timing)
            {
                // DontRequireReceiver means a listener without a method of that name is skipped
                // without an error.
                SceneTutorialProgress[NowSceneTutorial][0].CallEvents[i].EventListener.SendMessage(SceneTutorialProgress[NowSceneTutorial][0].CallEvents[i].FunctionName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// 直指し矢印の設定
    /// </summary>
    private void SetUpFocusArrow()
    {
        // The tween is stopped before the object is reactivated, so an old loop does not run from
        // the previous position.
        RefFocusArrowObj.GetComponent<TweenPosition>().enabled = false;
        RefFocusArrowObj.SetActive(SceneTutorialProgress[NowSceneTutorial][0].UseFocusArrow);

        if (SceneTutorialProgress[NowSceneTutorial][0].UseFocusArrow)
        {
            if(SceneTutorialProgress[NowSceneTutorial][0].bArrowWorldPos)
            {
                // In world mode the position is set in world space, and only the local z is then
                // forced to -500.
                RefFocusArrowRootObj.transform.position = SceneTutorialProgress[NowSceneTutorial][0].FocusArrowPos;
                RefFocusArrowRootObj.transform.localPosition = new Vector3(RefFocusArrowRootObj.transform.localPosition.x
                                                                            , RefFocusArrowRootObj.transform.localPosition.y
                                                                            , -500.0f);
            }
            else
            {
                Vector3 Pos = SceneTutorialProgress[NowSceneTutorial][0].FocusArrowPos;
                Pos.z = -500.0f;
                RefFocusArrowRootObj.transform.localPosition = Pos;
            }

            // The offset is added in local space after either placement. For example, a local
            // position of (100, 50) with an offset of (0, 20) gives (100, 70, -500).
            RefFocusArrowRootObj.transform.localPosition += SceneTutorialProgress[NowSceneTutorial][0].FocusArrowLocalOffset;
            // FocusArrowRot is a rotation about z in degrees, applied to the root so the bobbing
            // motion follows the arrow's direction.
            RefFocusArrowRootObj.transform.rotation = Quaternion.Euler( 0.0f, 0.0f, SceneTutorialProgress[NowSceneTutorial][0].FocusArrowRot );

            TweenPosition tweenPosition = RefFocusArrowObj.GetComponent<TweenPosition>();
            tweenPosition.style = UITweener.Style.Loop;
            tweenPosition.from = Vector3.zero;
            // The arrow child loops from 0 to -10 on local y, relative to the root, so the bob
            // moves along the arrow's direction.
            tweenPosition.to = new Vector3(0.0f, -10.0f, 0.0f );
            RefFocusArrowObj.GetComponent<TweenPosition>().enabled = true;
            tweenPosition.ResetToBeginning();
            tweenPosition.Play(true);
        }
    }

    /// <summary>
    /// UIスプライトの矩形を設定
    /// </summary>
    private void SetUpFocusFrame()
    {
        // Frame z is -1000 in both modes, further forward than the arrows at -500.
        RefFocusFrame.gameObject.SetActive(SceneTutorialProgress[NowSceneTutorial][0].UseFocusFrame);

        if (SceneTutorialProgress[NowSceneTutorial][0].UseFocusFrame)
        {
            if (SceneTutorialProgress[NowSceneTutorial][0].bArrowWorldPosFrame) {
                RefFocusFrame.gameObject.transform.position = SceneTutorialProgress[NowSceneTutorial][0].FocusFramePos;
                RefFocusFrame.gameObject.transform.localPosition = new Vector3(RefFocusFrame.transform.localPosition.x
                                                                            , RefFocusFrame.transform.localPosition.y
                                                                            , -1000.0f);
            } else {
                Vector3 Pos = SceneTutorialProgress[NowSceneTutorial][0].FocusFramePos;
                Pos.z = -1000.0f;
                RefFocusFrame.gameObject.transform.localPosition = Pos;
            }
			
            // The size is rounded to whole pixels; a size of (120.6, 80.4) becomes 121 by 80.
            RefFocusFrame.SetDimensions(Mathf.RoundToInt(SceneTutorialProgress[NowSceneTutorial][0].FocusFrameSize.x), Mathf.RoundToInt(SceneTutorialProgress[NowSceneTutorial][0].FocusFrameSize.y));
        }
    }

    /// <summary>
    /// スライド矢印の設定
    /// </summary>
    private void SetUpSlideArrow(GameObject ArrowObj, Vector3 Pos, bool Enable, float Length, bool isleft)
    {
        // Both tweens are stopped before the new from and to values are written.
        ArrowObj.GetComponent<TweenPosition>().enabled = false;
        ArrowObj.GetComponent<TweenWidth>().enabled = false;
        ArrowObj.SetActive(Enable);

        if (Enable)
        {
            Vector3 ArrowPos = Pos;
            ArrowPos.z = -500.0f;
            ArrowObj.transform.localPosition = ArrowPos;

            TweenPosition tweenPosition = ArrowObj.GetComponent<TweenPosition>();
            tweenPosition.style = UITweener.Style.Loop;
            tweenPosition.from = ArrowObj.transform.localPosition;
            if (isleft)
            {               
                // The arrow loops over half of Length, leftward or rightward. For example, with
                // Length 200 and x 0, a left arrow moves from 0 to -100 and a right arrow from 0
                // to 100.
                tweenPosition.to = new Vector3(ArrowObj.transform.localPosition.x - Length/2, ArrowObj.transform.localPosition.y, ArrowObj.transform.localPosition.z);
            }
            else
            {
                tweenPosition.to = new Vector3(ArrowObj.transform.localPosition.x + Length / 2, ArrowObj.transform.localPosition.y, ArrowObj.transform.localPosition.z);
            }
            ArrowObj.GetComponent<TweenPosition>().enabled = true;
            tweenPosition.ResetToBeginning();
            tweenPosition.Play(true);

            TweenWidth tweenWidth = ArrowObj.GetComponent<TweenWidth>();
            tweenWidth.style = UITweener.Style.Loop;
            tweenWidth.from = 130;
            // The width loops from a base of 130 to 130 plus the rounded Length, so Length 200
            // grows it from 130 to 330.
            tweenWidth.to = 130 + Mathf.RoundToInt(Length);

            tweenWidth.ResetToBeginning();
            tweenWidth.Play(true);
        }
    }

    /// <summary>
    /// チュートリアルの終了時に呼び出す関数
    /// </summary>
    private void FinishTutorialConversation()
    {
        // チュートリアル再生中フラグを下ろす
        DRTutorialUtility.IsTutorialMode = false;
        // This runs as the close callback, after the window has finished sliding out, so the entry
        // is removed only after the animation.
        DestroyTutorialConversationData();
    }
    #endregion
}
