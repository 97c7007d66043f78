/// <summary>
/// Runs the tutorial gacha through the shared gacha result base and adds a gold amount to the
/// request. Init clamps the amount and calls base.Init. GetWWW sends the gacha ID, the gold amount
/// and the retry flag through the TutorialGacha template. Success unlocks the tutorial-clear
/// achievement before the base success handling. Failed resets tutorial progress to Progress00 on
/// error code AE_F before the base failure handling.
/// </summary>
public class DRPostTutorialGachaResultNetworkCtrl : DRPostGachaResultNetworkCtrlBase
{
	public DRPostTutorialGachaResultNetworkCtrl() {}

	// -- Fields ---------------------------------------

	/** 取り消し時の指定ゴールド数 */
	int gold_amount;

	// WWW用テンプレート
    private WWWTemplete.TutorialGacha Template = new WWWTemplete.TutorialGacha();

	// -- Properties -----------------------------------

	// -- Public Methods -------------------------------

	/** 初期化 */
	public void Init( int gold_amount, DRNetworkEvent<DRPostGachaResultNetworkData> eventData )
	{
		// Zero or negative amounts become 0; for example, -5 gives 0 and 300 stays 300.
		this.gold_amount = 0 < gold_amount ? gold_amount : 0;
		// 第一引数はチュートリアルで本来使用しないがテンプレートが必須なので設定
		base.Init( 99999L, eventData );
	}

	/** 通信. */
	protected override UnityEngine.WWW GetWWW()
	{
		return this.Template.GetWWW( this.GachaID, this.gold_amount, this.IsRetry );
	}
	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.Template.DeserializeJSON( www );
	}

	protected override void Success()
	{
		DRGpgsUtility.Inst.UnlockAchievement( DRConstant.GpgsAchievementId.ClearTutorial );
		base.Success();
	}

	protected override void Failed()
	{
		var response = ( WebApi.HttpResponse.ErrorResponse )this.json;
		if ( response != null && response.error_code == WebApi.ErrorCode.AE_F )
		{
			var miscManager = DRData.DRDataManager.Instance.MiscManager;
			miscManager.SetTutorialProgress( DRData.ETutorialProgress.Progress00 );
		}

		base.Failed();
	}
}
