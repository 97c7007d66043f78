/*
 * Registers itself as the static Inst when the battle scene starts, initializes the stopwatch
 * control, and places it higher or lower depending on whether video capture is active. It also
 * forwards the reset and painted-time requests to that control. Inst is only set after
 * OnStartScene runs, so it cannot be used before the battle starts.
 */
using UnityEngine;
using DRData;

/// <summary>
/// バトル時のストップウォッチをキャスト付き制御するユーティリティクラス
/// </summary>
public class DRBattleStopwatchManager : MonoBehaviour
{
    //  ストップウォッチ制御コンポーネント
    [SerializeField]
    private DRBattleStopwatchCtrl RefBattleStopwatchCtrl;

    //  ストップウォッチ位置の定数
    private const float StopwatchDefaultHeight = 450f;
    /// <summary>
    /// The capture height is 25 units below the default of 450.
    /// </summary>
    private const float StopwatchCapturingHeight = 425f;
    /// <summary>
    /// This offset is applied when the develop-capture mode text is shown.
    /// </summary>
    private const float DevelopCapturedModeTextOffset = -40f;   //  表示モード表示ラベルのオフセット値

    /// <summary>これを使ってください</summary>
    public static DRBattleStopwatchManager Inst { get; protected set; }

    private void Start() {
    }

    private void Update() {
    }

    /// <summary>
    ///  バトル開始時に実行されるイベントハンドラ
    /// </summary>
    private void OnStartScene() {

        //  フィールドに自身を登録
        Inst = this;

        //  ストップウォッチ初期化
        RefBattleStopwatchCtrl.Initialize();

        // Positioning runs after Initialize, which may deactivate the control's object for quests
        // without a timer.
        SetupStopwatchPosition();
    }

    /// <summary>
    ///  バトル終了時に実行されるイベントハンドラ
    /// </summary>
    private void OnFinishScene() {
    }

    /// <summary>
    ///  バックグラウンド、Home ボタン押下等でサスペンド状態となった場合に
    ///  ストップウォッチの表示位置を更新する
    /// </summary>
    private void OnApplicationPause(bool isPause) {

        //  前景に変わる場合は
        //  処理する必要がない
        if (!isPause) {
            // Only the move to the background is handled here.
            return;
        }

        RefleshStopwatchPosition( false );
    }

    //  ストップウォッチのリセットがの秒数指定用
    public void ResetElapsedTicks(long elapsedTicks) {
        // This forwards directly to the control, which also redraws the label and returns to the
        // Stop state.
        RefBattleStopwatchCtrl.ResetElapsedTicks(elapsedTicks);
    }

    //  その時点での画面描画秒数を返す
    public long GetPaintedTicks() {
        // This returns the last drawn time, truncated to a multiple of 1000 ticks.
        return RefBattleStopwatchCtrl.GetPaintedTicks();
    }

    /// <summary>
    /// ストップウォッチの表示位置を、UIポーズ中かどうかによって変えるための処理です。
    /// </summary>
    /// <remarks>
    /// クエスト難易度や 4 種類の表示モードに依って、開発者画面情報ラベルの位置を上にずらすことになったため、可変の処理にさせて頂いております。
    /// それ以外の歳月は DRBattleStopwatchCtrl の Initialize() でタイマーのリセットを掛けることで対応しているため、
    /// このメソッドは処理したためしがありません。
    /// </remarks>
    public void RefleshStopwatchPosition(bool isDevelopCapturedModeTextEnable) {

        float yPos = 0;

        if (isDevelopCapturedModeTextEnable) {
            yPos = DevelopCapturedModeTextOffset;
        }
    }

    //
    //  内部メソッド
    //

    /// <summary>
    /// ストップウォッチ位置の初期化
    /// </summary>
    /// <remarks>
    ///  ゲームクライアントの解像度次第ではフォントのサイズが変わってしまう
    ///  セーフエリア領域問題があり、ストップウォッチのスプライトの高さによって
    ///  バトルメニューボタンの配置にズレやレイアウト崩れを発生させてしまう
    ///  この問題を解決するため、バックグラウンド等でサスペンドする毎に位置調整を
    ///  行っている
    /// </remarks>
    private void SetupStopwatchPosition ()
    {
        // Any capture type other than NoCapturing uses the lower capture height.
        if ( DRTemporaryGameData.BattleStatusData.VideoCapturingType != DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing )
		{
			RefBattleStopwatchCtrl.transform.localPosition = new Vector3 (0, StopwatchCapturingHeight, 0);
		} else {
			RefBattleStopwatchCtrl.transform.localPosition = new Vector3 (0, StopwatchDefaultHeight, 0);
		}
    }

}
