/*
 * Turns the battle menu button on or off: when off, its sprite is gray and its collider is
 * disabled. The component registers itself as the static Inst whenever it is enabled, starts
 * disabled, and is disabled again when the scene finishes. Other scripts read IsButtonActive to
 * decide whether a pause may open.
 */
using UnityEngine;

/// <summary>
/// バトル中メニューボタン有効切替用スクリプト
/// </summary>
public class DRBattleMenuButtonActiveCtrl : MonoBehaviour {

    [SerializeField]
    private UISprite
        Sprite;

    [SerializeField]
    private BoxCollider2D
        Collier;

    /// <summary>
    /// This points to the most recently enabled instance.
    /// </summary>
    public static DRBattleMenuButtonActiveCtrl Inst { get; private set; }

    /// <summary>
    /// フェード判定用
    /// </summary>
    private bool
        IsActiveButton;

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void OnEnable () {

        Inst = this;

        //  バトル開始直後は押せないようにしておく
        SetButtonActive( false );
        IsActiveButton = false;
    }

    private void OnFinishScene () {

        //  バトル終了時に押せないようにしておく
        //  ※フェード中に押させないため
        SetButtonActive( false );
        IsActiveButton = false;
    }

    /// <summary>
    /// ポーズボタンの有効低速および
    /// スプライトの切り替え
    /// </summary>
    public void SetButtonActive ( bool isActive ) {

        var misc = DRData.DRDataManager.Instance.MiscManager;
        DRData.DRDataTutorial tutorialData = null;
        // A missing MiscManager leaves tutorialData null, which forces the button off below.
        if ( misc != null ) {
            tutorialData = misc.Tutorial;
        }

        // Until the tutorial is finished, any request to enable the button is overridden to false.
        if ( tutorialData == null ||
            ! tutorialData.IsFinishedTutorial ) {
            isActive = false;
        }

        IsActiveButton = isActive;
        Sprite.color = isActive ? Color.white : Color.gray;
        Collier.enabled = isActive;
    }

    /// <summary>
    /// ポーズボタンの有効判定
    /// フェード用
    /// </summary>
    public bool IsButtonActive () {
        return IsActiveButton;
    }
}
