/*
 * Drives the unit detail screen's top panel. On scene start it fills the portrait, class, flavor
 * text, ultimate-skill and favorite controls from whichever detail source returns data, and
 * preloads the unit's encyclopedia voices. The button handlers then do three things: toggle the
 * story window with a scale tween whose completion callbacks clear the busy flags, cycle through
 * the loaded voices one per tap, and send a favorite change whose success callback refreshes the
 * switch sprite. Playback and scene finish share the voice indices, so the last voice started can
 * be stopped on exit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SpicyPixel.Threading;
using static DRConstant;
using DRData;

/// <summary>
/// ユニットの詳細&個別演出UI制御です
/// </summary>
public class DRUnitDetailTopUI : MonoBehaviour
{
	/// <summary>
	/// ユニット画像のテクスチャ
	/// </summary>
	[SerializeField]
	private UITexture RefUnitDetailTexture;

	/// <summary>
	/// クラスアイコンスプライト
	/// </summary>
	[SerializeField]
	private UISprite RefClassIconSprite;

	/// <summary>
	/// クラス名ラベル
	/// </summary>
	[SerializeField]
	private UILabel RefClassNameLabel;

	/// <summary>
	/// ユニットのフレーバーラベル
	/// </summary>
	[SerializeField]
	private UILabel RefFlavorLabel;

	/// <summary>
	/// 装備のアイコンスプライト
	/// </summary>
	[SerializeField]
	private UISprite RefEquipmentIconSprite;

	/// <summary>
	/// ストーリーの閉じるボタン
	/// </summary>
	[SerializeField]
	private GameObject RefStoryWindowCloseButtonObj;

	/// <summary>
	/// ストーリーウィンドウのトゥイーンスケール
	/// </summary>
	[SerializeField]
	private TweenScale RefStoryWindowTweenScale;

	/// <summary>
	/// ユニットの究極スキルボタン
	/// </summary>
	[SerializeField]
	private GameObject RefExtremeSkillButtonObj;

	/// <summary>
	/// ユニットの究極スキル属性を示すスプライト
	/// </summary>
	[SerializeField]
	private UISprite RefExtremeSkillElementSprite;

	/// <summary>
	/// ユニットの音声再生ボタンボタンのゲームオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefVoicePlayButtonObj;

	/// <summary>
	/// お気に入り変更スイッチボタンのゲームオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefFavoriteSwitchButtonObj;
	
	/// <summary>
	/// お気に入り変更変更スイッチボタンのスプライト
	/// </summary>
	[SerializeField]
	private UISprite RefFavoriteSwitchButtonSprite;

	/// <summary>
	/// ウィンドウ表示されているか？
	/// </summary>
	private bool IsOpenWindow;

	/// <summary>
	/// ウィンドウがトゥイーン中か？
	/// </summary>
	private bool IsTweenWindow;

	/// <summary>
	/// ユニットの供養ボイスリスト
	/// </summary>
	private List<DRData.DRDataVoice> UnitVoiceDataList = new List<DRData.DRDataVoice>();

	/// <summary>
	/// 現在再生すべきユニットの音声インデックス
	/// </summary>
	private int NowPlayVoiceIndex;

	/// <summary>
	/// 前回再生したユニットの音声インデックス
	/// </summary>
	private int PrevPlayVoiceIndex;

	/// <summary>
	/// 供養ボイスの読み込みラベル
	/// </summary>
	private string VoiceLoadLabel = string.Empty;

	/// <summary>
	/// お気に入りスイッチステート
	/// </summary>
	private DRPutUnitsFavoriteNetworkCtrl.EState SwitchFavoriteState;

	/// <summary>
	/// 開始処理
	/// </summary>
	private void OnStartScene()
	{
		// 初期化
		this.IsOpenWindow = false;
		// Both flags start false, so the first story button press takes the open branch.
		this.IsTweenWindow = false;
		// The window starts hidden and rewound to its start scale; OnStoryButtonClick reactivates
		// it before playing the open tween.
		RefStoryWindowTweenScale.gameObject.SetActive(false);
		this.RefStoryWindowTweenScale.ResetToBeginning();
		this.RefStoryWindowCloseButtonObj.SetActive(false);
		// Clearing first leaves the list empty unless an initializer below finds voices for an
		// owned encyclopedia entry.
		this.UnitVoiceDataList.Clear();
		this.NowPlayVoiceIndex = 0;
		this.PrevPlayVoiceIndex = 0;
		this.VoiceLoadLabel = string.Empty;

		// メンバ変数の初期化
		this.InitializePlayerUnitDetail();
		// This runs after the player-unit initializer, so when both detail sources return data,
		// the settings written here replace those written above.
		this.InitializePictorialBookUnitDetail();
		// Collects the VoiceID of each kept entry so that all of them load in one call.
		List<int> loadIDs = new List<int>();
		for(int i = 0; i < this.UnitVoiceDataList.Count; i++)
		{
			loadIDs.Add(this.UnitVoiceDataList[i].VoiceID);
		}
		// With no voices the load is skipped and VoiceLoadLabel stays empty.
		if(0 < loadIDs.Count)
		{
			// The returned label is what PlayUnitVoice passes to IsLoaded.
			this.VoiceLoadLabel = SysGame.Sound.LoadUnitVoice(loadIDs.ToArray());
		}
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	private void OnFinishScene()
	{
		// Nothing was loaded, and indexing the list below needs at least one entry.
		if(this.UnitVoiceDataList.Count <= 0)
		{
			return;
		}
		// Stops the voice last started by PlayUnitVoice, or the first entry if none was played.
		// The cue name is the prefix plus the ID padded to six digits, so ID 42 becomes 000042.
		SysGame.Sound.StopSE("VO_Unit_[SUFFIX]" + this.UnitVoiceDataList[this.PrevPlayVoiceIndex].VoiceID.ToString("D6"), SysSound.FadeTimeType.None);
	}

	/// <summary>
	/// ストーリーボタンが押された時の処理
	/// </summary>
	public void OnStoryButtonClick()
	{
		// ウィンドウがトゥイーン中ならば処理しない
		if(true == this.IsTweenWindow)
		{
			// Ignoring presses mid-tween keeps open and close animations from overlapping and the
			// two flags from going out of step.
			return;
		}

		// ウィンドウが開かれてる状態なら閉じる
		if(true == this.IsOpenWindow)
		{
			// The busy flag is set before the close tween starts; OnFinishedWindowCloseTween
			// clears both flags and hides the window when the tween ends.
			this.IsTweenWindow = true;
			// The finish handler is named by string, so renaming OnFinishedWindowCloseTween breaks
			// this callback.
			DRCommonUIUtility.PlayTweenScale(
				this.RefStoryWindowTweenScale, 
				Vector3.one, 
				Vector3.zero, 
				base.gameObject, 
				"OnFinishedWindowCloseTween"
			);
			return;
		}

		// ウィンドウが開かれてない状態なら開く
		if(false == this.RefStoryWindowCloseButtonObj.activeSelf)
		{
			// OnStartScene or the previous close hid the close button and the window, so both are
			// shown before scaling up from zero.
			this.RefStoryWindowCloseButtonObj.SetActive(true);
		}
		if(false == this.RefStoryWindowTweenScale.gameObject.activeSelf)
		{
			this.RefStoryWindowTweenScale.gameObject.SetActive(true);
		}
		// IsOpenWindow becomes true as opening starts, so a press after the tween ends takes the
		// close branch.
		this.IsOpenWindow = true;
		this.IsTweenWindow = true;
		// Scales from zero to full size, then calls OnFinishedWindowOpenTween by name.
		DRCommonUIUtility.PlayTweenScale(
			this.RefStoryWindowTweenScale, 
			Vector3.zero, 
			Vector3.one, 
			base.gameObject, 
			"OnFinishedWindowOpenTween"
		);
	}

	/// <summary>
	/// ボイス再生ボタンが押された時の処理
	/// </summary>
	public void OnVoicePlayButtonClick()
	{
		// ボイスがなければ処理しない
		if(this.UnitVoiceDataList.Count <= 0)
		{
			return;
		}
		// Playback runs as a coroutine because PlayUnitVoice may yield a frame before playing.
		base.StartCoroutine(this.PlayUnitVoice());
	}

	public void OnChangeFavoriteSwitchButtonClick()
	{
		// Only an owned unit instance can be favorited; without one the press is ignored.
		DRDataPlayerUnitInstance RefPlayerUnit = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if(RefPlayerUnit == null)
		{
			return;
		}
		// The requested state is the opposite of the unit's current flag.
		bool isActive = !RefPlayerUnit.Favorite;
		DRPutUnitsFavoriteNetworkCtrl RefCommunication = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsFavorite) as DRPutUnitsFavoriteNetworkCtrl;
		
		//　通信レスポンス完了後にスプライトを変更するよう処理を追加している
		DRNetworkEventDefault eventResults = new DRNetworkEventDefault();
		// The sprite is refreshed only in this success callback, after the server responds.
		eventResults.OnSuccess = this.OnUnitsFavoriteSuccess;
		// SwitchFavoriteState keeps the state sent with the request.
		this.SwitchFavoriteState = isActive ? DRPutUnitsFavoriteNetworkCtrl.EState.Favorite : DRPutUnitsFavoriteNetworkCtrl.EState.UnFavorite;

		RefCommunication.Init(RefPlayerUnit.ID, this.SwitchFavoriteState, eventResults);
	}

	/// <summary>
	/// メンバ変数の初期化
	/// </summary>
	private void InitializePlayerUnitDetail()
	{
		{
			// ユニットのデータを取得する
			DRData.DRDataPlayerUnitInstance DetailUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
			if(null == DetailUnitData) 
			{
				// Returns when there is no owned-unit data; InitializePictorialBookUnitDetail
				// covers the other source.
				return;
			}
			// ユニットのボイスデータを保存する
			this.RefVoicePlayButtonObj.SetActive(0 < DetailUnitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.Encyclopedia).Count);
			
			// The voice button is shown whenever encyclopedia voices exist, but it is playable
			// only when the unit's encyclopedia entry is marked Owned.
			if(true == RefVoicePlayButtonObj.activeSelf)
			{
				// won flagの確認
				List<DRDataEncyclopediaEntry> dataList = new List<DRDataEncyclopediaEntry>(DRData.DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values);
				// Searches every encyclopedia entry for one that matches this unit's base ID and
				// has Owned status.
				DRDataEncyclopediaEntry findData = dataList.Find(data => data.PlayerUnit.ID == DetailUnitData.PlayerUnitBase.ID && data.CollectionStatus == DRData.ECollectionStatus.Owned);
				bool isPlay = null != findData ? true : false;
				// Grays out and disables the button when no such entry exists.
				DRCommonUIUtility.ChangeButtonGrayOut(!isPlay, isPlay, this.RefVoicePlayButtonObj);
				if(isPlay)
				{
					// Voices are copied only when playable, so OnStartScene loads nothing for an
					// unowned unit.
					this.UnitVoiceDataList = new List<DRDataVoice>(DetailUnitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.Encyclopedia));
				}
			}

			// 一つでもユーザデータ内に同じIDのユニットが存在していたらお気に入りボタンを表示する
			List<DRData.DRDataPlayerUnitInstance> OwnedPlayerUnitInstance = new List<DRData.DRDataPlayerUnitInstance>(DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values);
			// The favorite switch needs this instance ID to be in the owned dictionary.
			bool isSameDataExist = false;
			for (int i = 0; i < OwnedPlayerUnitInstance.Count; i++)
			{
				if (DetailUnitData.ID == OwnedPlayerUnitInstance[i].ID)
				{
					isSameDataExist = true;
					break;
				}
			}

			if (isSameDataExist)
			{
					// Even when owned, the switch is hidden for units with cost 0 or less and
					// until the tutorial is finished.
					isSameDataExist = (DetailUnitData.Cost > 0) && (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true);
			}

			RefFavoriteSwitchButtonObj.gameObject.SetActive(isSameDataExist);
			if(isSameDataExist)
			{
				// The sprite follows the current favorite flag; MakePixelPerfect resizes it to the
				// new image.
				RefFavoriteSwitchButtonSprite.spriteName = DetailUnitData.Favorite ? "Card_Favorite" : "Card_Favorite_Off";
				RefFavoriteSwitchButtonSprite.MakePixelPerfect();

			}
			
			// ユニットの究極スキルデータの有無をチェック
			this.RefExtremeSkillButtonObj.SetActive(null != DetailUnitData.PlayerUnitBase.UtmostSkill);
			// The element sprite is set even when the ultimate skill button is hidden.
			this.RefExtremeSkillElementSprite.spriteName = DRCommonUIUtility.GetElementSpriteName(DetailUnitData.Element, false, false);
			
			// ユニット表示用の座標を調整する
			this.RefUnitDetailTexture.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
			// While loading, the texture is a 128 square at z -10; OnLoadedAssetBundle moves and
			// enlarges it once the bundle is ready.
			this.RefUnitDetailTexture.SetDimensions(128, 128);
			// ユニットのアセットバンドルをロードする
			DRUtility.AsyncLoadAssetBundle(
				DRConstant.DetailedAssetBundleType.TexUnitFull,
				DetailUnitData.PlayerUnitBase,
				this.RefUnitDetailTexture,
				this.OnLoadedAssetBundle
			);

			// 装備してたら装備アイコンを表示
			this.RefEquipmentIconSprite.gameObject.SetActive(null != DetailUnitData.UserEquipment);

			// クラス名とアイコンを設定する
			if(0 < DetailUnitData.Cost)
			{
				this.SettingClassData(DetailUnitData.Class);
			}
			else
			{
				// 壊れたデータはレアリティ(1000000の桁)から表示するクラス名を取得する
				long classNumber = (DetailUnitData.UnitBase.ID / 1000000);
				// Example: a unit base ID of 123456789 divides to 123 and keeps 23, which is then
				// cast to EClass.
				classNumber %= 100;	// 高桁を切り捨てて下2桁だけ取り出す
				this.SettingClassData((DRData.EClass)classNumber);
			}
			
			// フレーバーテキストを設定する
			this.RefFlavorLabel.text = "[c][EEC474]"+DetailUnitData.Description.Replace("\\n", "\n")+"[-][/c]";
		}
	}

	/// <summary>
	/// メンバ変数の初期化
	/// </summary>
	private void InitializePictorialBookUnitDetail()
	{
		// ユニットのデータを取得する
		DRData.DRDataPlayerUnitBase DetailUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
		if(null == DetailUnitData) 
		{
			// Returns when no encyclopedia unit is selected.
			return;
		}
		// ユニットのボイスデータを保存する
		this.RefVoicePlayButtonObj.SetActive(0 < DetailUnitData.GetVoiceList(DRData.EVoiceType.Encyclopedia).Count);
		if(true == RefVoicePlayButtonObj.activeSelf)
		{
			// won flagの確認
			List<DRDataEncyclopediaEntry> dataList = new List<DRDataEncyclopediaEntry>(DRData.DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values);
			// Same Owned check as the owned-unit path, matched on this base unit's ID.
			DRDataEncyclopediaEntry findData = dataList.Find(data => data.PlayerUnit.ID == DetailUnitData.ID && data.CollectionStatus == DRData.ECollectionStatus.Owned);
			bool isPlay = null != findData ? true : false;
			DRCommonUIUtility.ChangeButtonGrayOut(!isPlay, isPlay, this.RefVoicePlayButtonObj);
			if(isPlay)
			{
				this.UnitVoiceDataList = new List<DRDataVoice>(DetailUnitData.GetVoiceList(DRData.EVoiceType.Encyclopedia));
			}
		}

		// ユニットの究極スキルデータの有無をチェック
		this.RefFavoriteSwitchButtonObj.gameObject.SetActive(false);
		this.RefExtremeSkillButtonObj.SetActive(null != DetailUnitData.UtmostSkill);
		this.RefExtremeSkillElementSprite.spriteName = DRCommonUIUtility.GetElementSpriteName(DetailUnitData.Element, false, false);

		// ユニット表示用の座標を調整する
		this.RefUnitDetailTexture.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		// Same placeholder size and position as the owned-unit path until the bundle callback
		// fires.
		this.RefUnitDetailTexture.SetDimensions(128, 128);
		// ユニットのアセットバンドルをロードする
		DRUtility.AsyncLoadAssetBundle(
			DRConstant.DetailedAssetBundleType.TexUnitFull,
			DetailUnitData,
			this.RefUnitDetailTexture,
			this.OnLoadedAssetBundle
		);

		// クラス名とアイコンを設定する
		if(0 < DetailUnitData.Cost)
		{
			this.SettingClassData(DetailUnitData.Class);
		}
		else
		{
			// 壊れたデータはレアリティ(1000000の桁)から表示するクラス名を取得する
			long classNumber = (DetailUnitData.UnitBase.ID / 1000000);
			// Same class recovery as the owned-unit path for units with cost 0 or less.
			classNumber %= 100;	// 高桁を切り捨てて下2桁だけ取り出す
			this.SettingClassData((DRData.EClass)classNumber);
		}

		// フレーバーテキストを設定する
		this.RefFlavorLabel.text = DetailUnitData.Description.Replace("\\n", "\n");
	}

	/// <summary>
	/// ユニットのアセットバンドルを読み込み終わったら
	/// </summary>
	private void OnLoadedAssetBundle()
	{
		// Skips the resize when the texture is gone by the time the load completes.
		if(null == this.RefUnitDetailTexture)
		{
			return;
		}

		// ユニットの表示座標を戻す
		this.RefUnitDetailTexture.gameObject.transform.localPosition = new Vector3(0.0f, -73.0f, 0.0f);
		// Final display is a 512 square, shifted down 73 units and moved back to z 0.
		this.RefUnitDetailTexture.SetDimensions(512, 512);
	}

	/// <summary>
	/// クラス名とアイコンを設定する
	/// </summary>
	/// <param name="classData"></param>
	private void SettingClassData(DRData.EClass classData)
	{
		DRCommonUIUtility.SetUnitClassNameAndIcon(classData, this.RefClassIconSprite, this.RefClassNameLabel);
	}

	/// <summary>
	/// ウィンドウオープン用トゥイーン完了時
	/// </summary>
	private void OnFinishedWindowOpenTween()
	{
		// Only the busy flag clears here; the window stays open.
		this.IsTweenWindow = false;
	}

	/// <summary>
	/// ウィンドウクローズ用トゥイーン完了時
	/// </summary>
	private void OnFinishedWindowCloseTween()
	{
		this.IsTweenWindow = false;
		this.IsOpenWindow = false;
		// Hiding the close button and window here rather than at press time lets the shrink
		// animation play out visibly.
		this.RefStoryWindowCloseButtonObj.SetActive(false);
		this.RefStoryWindowTweenScale.gameObject.SetActive(false);
	}

	/// <summary>
	/// ユニットの音声を再生する
	/// </summary>
	private IEnumerator PlayUnitVoice()
	{
		if(SysGame.Sound.IsLoaded(this.VoiceLoadLabel) == true)
		{
			yield return null;
		}

		// Stopping the cue before playing it restarts a voice that is still sounding from an
		// earlier cycle.
		SysGame.Sound.StopSE("VO_Unit_[SUFFIX]" + this.UnitVoiceDataList[this.NowPlayVoiceIndex].VoiceID.ToString("D6"), SysSound.FadeTimeType.None);
		SysGame.Sound.PlayUnitVoice(this.UnitVoiceDataList[this.NowPlayVoiceIndex].VoiceID);
		// Recorded so OnFinishScene can stop the voice just started.
		this.PrevPlayVoiceIndex = this.NowPlayVoiceIndex;
		this.NowPlayVoiceIndex++;
		// Wraps around: with three voices, taps play indices 0, 1, 2, then 0 again.
		if(this.NowPlayVoiceIndex >= this.UnitVoiceDataList.Count)
		{
			this.NowPlayVoiceIndex = 0;
		}
	}

	/// <summary>
	/// お気に入りを切り替える
	/// </summary>
	private void OnChangeFavoriteSwitch(bool isActive)
	{
		// Same request flow as the button handler, but the target state is passed in instead of
		// derived from the current flag.
		DRDataPlayerUnitInstance RefPlayerUnit = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if (RefPlayerUnit == null)
		{
			return;
		}
		
		DRPutUnitsFavoriteNetworkCtrl RefCommunication = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsFavorite) as DRPutUnitsFavoriteNetworkCtrl;

		//　通信レスポンス完了後にスプライトを変更するよう処理を追加している
		DRNetworkEventDefault eventResults = new DRNetworkEventDefault();
		eventResults.OnSuccess = this.OnUnitsFavoriteSuccess;
		this.SwitchFavoriteState = isActive ? DRPutUnitsFavoriteNetworkCtrl.EState.Favorite : DRPutUnitsFavoriteNetworkCtrl.EState.UnFavorite;

		RefCommunication.Init(RefPlayerUnit.ID, this.SwitchFavoriteState, eventResults);
	}

	/// <summary>
	/// お気に入りを変更した際の通信レスポンス完了後にスプライトを変更する
	/// </summary>
	private void OnUnitsFavoriteSuccess()
	{
		DRDataPlayerUnitInstance RefPlayerUnit = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if (RefPlayerUnit == null)
		{
			return;
		}

		// Picks the sprite from the unit's Favorite flag as read after the response.
		RefFavoriteSwitchButtonSprite.spriteName = RefPlayerUnit.Favorite ? "Card_Favorite" : "Card_Favorite_Off";
		RefFavoriteSwitchButtonSprite.MakePixelPerfect();
	}
}
