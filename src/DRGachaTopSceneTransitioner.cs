/// <summary>
/// After a successful gacha request, pushes the draw presentation scene with a long dark fade.
/// </summary>
public class DRGachaTopSceneTransitioner : DRUIMonoBehaviour
{
	#region スクリプト上からの実際の移動.

	/// <summary>	ガチャ通信が成功した　抽選演出シーンに移動	.	</summary>
	/// <remarks>ガチャ抽選演出スクリプトへ移動.</remarks>
	private void OnSuccessGachaCommunication()
	{
		// 抽選演出シーンに移動.
		DRSceneTransCtrl.Inst.PushScene("GachaGetDemoScene", DRFadeManager.FadeType.DarkFadeLong);
	}

	#endregion
}
