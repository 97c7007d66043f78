/*
 * Shows and hides the synthesis button panel with a scale tween and, when a composition event is
 * running after the tutorial, shows the event's banner and time remaining. Each enable plays the
 * panel growing from 0.1 to full size, and the close button becomes clickable only when that tween
 * finishes. Closing disables the close button, plays the tween in reverse, and has the tween
 * notify the formation manager's CloseUnitSyntheticButtons method when done. The same TweenScale
 * is reused for both directions, so its from, to, receiver and callback are set again before each
 * play.
 */
using UnityEngine;
using DRData;

public class DRSyntheticButtonsWindow : MonoBehaviour
{
    public DRFormationTopUIManager Manager;
    public GameObject RefButtonsObj;
    public GameObject RefCloseButtonObj;
    public GameObject RefSyntheticEventObj;
    public UILabel RefSyntheticEventCountDownLabel;
    public UISprite RefSyntheticEventSprite;

    private TweenScale ButtonObjTweenScale;

    // Use this for initialization
    void Start()
    {
        // Start fetches the tween too, even though OnEnable already fetches it when the field is
        // still empty.
        ButtonObjTweenScale = RefButtonsObj.GetComponent<TweenScale>();
    }

    void OnEnable()
    {
        RefButtonsObj.SetActive(true);
        // Unity calls OnEnable before Start on first activation, so the tween is fetched here when
        // Start has not yet run.
        if (ButtonObjTweenScale == null)
        {
            ButtonObjTweenScale = RefButtonsObj.GetComponent<TweenScale>();
        }

        ButtonObjTweenScale.from = new Vector3(0.1f, 0.1f, 0.1f);
        ButtonObjTweenScale.to = new Vector3(1.0f, 1.0f, 1.0f);
        // The finish callback goes to this object, so EnableCloseButton runs only once the open
        // tween ends.
        ButtonObjTweenScale.eventReceiver = this.gameObject;
        ButtonObjTweenScale.callWhenFinished = "EnableCloseButton";
        // Resetting before playing makes each open start from 0.1 scale even if a previous tween
        // was interrupted.
        ButtonObjTweenScale.ResetToBeginning();
        ButtonObjTweenScale.enabled = true;
        ButtonObjTweenScale.Play(true);

        // The banner needs both an active event and a finished tutorial; otherwise it is hidden.
        if (DRDataManager.Instance.MiscManager.ActiveCompositionEvent != null &&
            DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            RefSyntheticEventObj.SetActive(true);
            //合成イベント中？
            switch (DRDataManager.Instance.MiscManager.ActiveCompositionEvent.EventType)
            {
                // An event of type None hides the banner that was just shown; the skill-level and
                // experience types each set their own text sprite and countdown colour.
                case ECompositionEventType.None:
                    RefSyntheticEventObj.SetActive(false);
                    break;
                case ECompositionEventType.SkillLevel:
                    RefSyntheticEventSprite.spriteName = "Card_Txt_SkillUp";
                    RefSyntheticEventSprite.MakePixelPerfect();
                    RefSyntheticEventCountDownLabel.color = new Color(0f / 255f, 40f / 255f, 255f / 255f);
                    break;
                case ECompositionEventType.Experience:
                    RefSyntheticEventSprite.spriteName = "Card_Txt_SuccessRate";
                    RefSyntheticEventSprite.MakePixelPerfect();
                    RefSyntheticEventCountDownLabel.color = new Color(255f / 255f, 66f / 255f, 0f / 255f);
                    break;
            }
            //イベント残り時間
            var span = DRDataManager.Instance.MiscManager.ActiveCompositionEvent.DateRange.EndDate - DRServerTime.Time;
            if (span.Days > 0)
            {
                RefSyntheticEventCountDownLabel.text = string.Format( Localization.Get("Formation_Event_RemainingTimeDay"), span.Days.ToString() );
            }
            else if (span.Hours > 0)
            {
                RefSyntheticEventCountDownLabel.text = string.Format( Localization.Get("Formation_Event_RemainingTimeHour"), span.Hours.ToString() );
            }
            else
            {
                RefSyntheticEventCountDownLabel.text = string.Format( Localization.Get("Formation_Event_RemainingTimeMinute"), span.Minutes.ToString() );
            }
        }
        else
        {
            RefSyntheticEventObj.SetActive(false);
        }
    }

    #region ボタンメソッド
    public void OnCloseButton()
    {
        // Disabling the close button's message stops repeated clicks while the closing tween runs.
        RefCloseButtonObj.GetComponent<UIButtonMessage>().enabled = false;
        ButtonObjTweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
        ButtonObjTweenScale.to = new Vector3(0.1f, 0.1f, 0.1f);
        // The finish callback is sent to the manager, not to this object, so the manager performs
        // the actual close.
        ButtonObjTweenScale.eventReceiver = Manager.gameObject;
        ButtonObjTweenScale.callWhenFinished = "CloseUnitSyntheticButtons";
        ButtonObjTweenScale.ResetToBeginning();
        ButtonObjTweenScale.enabled = true;
        ButtonObjTweenScale.Play(true);
    }
    #endregion

    private void EnableCloseButton()
    {
        RefCloseButtonObj.GetComponent<UIButtonMessage>().enabled = true;
    }
}
