public class DRGachaTopSharedUIController : DRUIMonoBehaviour {

	/// <summary> シーンで使われるUIの状況を操作する </summary>

	#region イベント

	/// <summary>	シーンが終わった時のイベント.	</summary>
	private void OnFinishScene(){

		//	アップサイドデータの更新を行えるようにする
		DRSharedUIUtility.SetIsUpdateUpsideData( true );
	}

	/// <summary>	ガチャ通信を開始する時のイベント.	</summary>
	private void OnStartGachaCommunication(){

		//	アップサイドデータの更新を止める
		DRSharedUIUtility.SetIsUpdateUpsideData( false );
	}

	/// <summary>	ガチャ通信が成功した時のイベント.	</summary>
	private void OnSuccessGachaCommunication(){

		DRSharedUIUtility.ChangeGachaBadge();
	}

	#endregion
}
