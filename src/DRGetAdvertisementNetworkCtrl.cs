/// <summary>
/// Fetches advertisement banners and the title-screen ad flag, storing them in DRTemporaryGameData
/// and PlayerPrefs. Init skips the request when communication is disabled or the player is not
/// logged in, and reports success instead. Finish always ends through OnSuccess, even on a failed
/// or unparsed response, so the caller's callback runs either way. Only an OK response also
/// subscribes UpdateAdvertisementData, and it is added ahead of CallbackSuccess.
/// </summary>
public class DRGetAdvertisementNetworkCtrl : DRNetworkCtrl
{
	public DRGetAdvertisementNetworkCtrl()
	{
	}

	// -- Fields ---------------------------------------

    private WWWTemplete.GetAdvertisement advertisementTemplate = new WWWTemplete.GetAdvertisement();

	// -- Properties -----------------------------------

	// -- Public Methods -------------------------------

	public void Init( DRNetworkEventDefault eventData )
    {
        this.EventData = eventData;

        if ( !SysGame.CommunicationEnabled || !NetworkBase.IsLogin() )
        {
            ( this.EventData as DRNetworkEventDefault ).OnSuccess.Invoke();
            // With no request made, the caller's callback is invoked first, and OnSuccess(false,
            // false, false) then reports completion to the base class.
            this.OnSuccess( false, false, false );
            return;
        }

        this.StartCommunication();
    }

	// -- Protected Methods ----------------------------

	/** Http通信を処理する. */
	protected override UnityEngine.WWW GetWWW()
	{
		return this.advertisementTemplate.GetWWW();
	}

	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.advertisementTemplate.DeserializeJSON( www );
	}

	protected override void Finish()
	{
		// 通信に成功した場合
        if ( this.json != null && this.json.isOk< WebApi.GetAdvertisementBanner >() )
        {
            // 各データ更新イベントを入れる。
            this.SuccessEvent += this.UpdateAdvertisementData;
        }

        // コールバック呼び出しイベント
        this.SuccessEvent += this.CallbackSuccess;

        this.OnSuccess();
	}

	// -- Private Methods ------------------------------

    private void UpdateAdvertisementData()
    {
        WebApi.GetAdvertisementBanner result = this.json as WebApi.GetAdvertisementBanner;

        // バナーデータの更新
        DRTemporaryGameData.Advertisement.Banners.Clear();
        // Banners is cleared before it is refilled, so the list holds only this response's
        // banners; an empty banners array leaves it empty.
        foreach ( var bannerData in result.banners )
        {
            var data = new DRTemporaryGameData.Advertisement.Banner( bannerData.url, bannerData.resource_path );
            DRTemporaryGameData.Advertisement.Banners.Add( data );
        }

        // タイトル画面へのバナー表示適用を更新
        DRTemporaryGameData.Advertisement.ViewTitleBanner = ( DRTemporaryGameData.Advertisement.Banners.Count == 0 ) ?
            result.show_ad :
            false;
        // ViewTitleBanner is true only when there are no banners and show_ad is true; for example,
        // 2 banners with show_ad true gives false. The stored preference keeps the raw show_ad
        // value either way.
        DRUtility.Data.PlayerPrefsWriteBool( "ShowTitleAdBanner", result.show_ad );
    }

    private void CallbackSuccess()
    {
        // コールバックを呼び出す。
        ( this.EventData as DRNetworkEventDefault ).OnSuccess.Invoke();
    }
}
