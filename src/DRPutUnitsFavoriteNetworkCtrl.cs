/*
 * Sets or clears a unit's favorite flag on the server and mirrors the result locally. Init stores
 * the unit ID and the chosen state, fails with MasterUpdate when master data needs an update, and
 * otherwise sends the request. On success, Success writes the favorite value and ID from the
 * response, not the requested ones, into the user_units record, then calls the caller back.
 */
using WebApi;

/// <summary>
/// ユニットお気に入り登録の通信クラス
/// </summary>
public class DRPutUnitsFavoriteNetworkCtrl : DRNetworkCtrl {
	/// <summary>
	/// The numeric values are what GetWWW sends: UnFavorite as 0 and Favorite as 1.
	/// </summary>
	public enum EState {
		UnFavorite = 0,
		Favorite = 1,
	}

	long ID;
	EState FavState;

	WWWTemplete.UnitFavorite template = new WWWTemplete.UnitFavorite();

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="id">ID</param>
	/// <param name="favorite">Favorite : お気に入り登録, UnFavorite : お気に入り解除</param>
	public void Init(
		long id
		, EState favorite
		, DRNetworkEventDefault eventData
		) {

		ID = id;
		FavState = favorite;
		EventData = eventData;
		
		if (IsMasterDataUpdate)
		{
			OnFailed(FailMode.MasterUpdate);
			return;
		}

		StartCommunication();
	}

	/// <summary>
	/// リトライ
	/// </summary>
	public override void Retry() {
		base.Retry();
		StartCommunication();
	}

	/// <summary>
	/// WWWを取得します
	/// </summary>
	protected override UnityEngine.WWW GetWWW() {
		// The enum is cast to int here, so a Favorite request sends 1.
		return template.GetWWW(ID, (int)FavState);
	}

	/// <summary>
	/// JSONのデシリアライズ
	/// </summary>
	protected override WebApi.HttpResponse DeserializeJSON(UnityEngine.WWW www) {
		return template.DeserializeJSON(www);
	}

	/// <summary>
	/// 終了
	/// </summary>
	protected override void Finish() {
		if (json != null && json.isOk<PutFavorite>())
		{
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
	}

	/// <summary>
	/// 成功時の処理
	/// </summary>
	private void Success() {
		var data = (WebApi.PutFavorite)json;
		DRData.DRDataDictionary<string, string> dict = new DRData.DRDataDictionary<string, string>();
		// The value comes from the server response, so the local record matches what the server
		// stored.
		dict.Add("favorite", data.favorite.ToString());
		DRData.DRDataManager.Instance.UnitManager.UpdateRecord("user_units", data.id, dict);

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
