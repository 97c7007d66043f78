/*
 * Fills a player profile panel. The header shows element, name, rank, greeting, favourite mark and
 * last login, and each unit slot shows a face icon, level, skill level and limit-break icon.
 * SetUpUnitData is the entry point: it stores the player, copies the given units into the slots in
 * order, then runs the Setting methods that read those slots, where a null unit means an empty
 * slot. SettingSubDataLabel and UpdateUnitDataTween let derived classes swap the level text for
 * sort values and fade it with a shared tween alpha. Both do nothing while SortButtonManager is
 * null.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class DRUserDataWindowBase : MonoBehaviour
{
	[Serializable]
	public class SettingUserData
	{
		public UISprite UserElementSprite;				//属性
		public UILabel UserNameLabel;					//名前
		public UILabel UserRankLabel;					//ランク
		public UILabel WordLabel;						//一言
		public GameObject FavoriteObj;					//お気に入りマーク
	}

	/// <summary>
	/// One unit slot's widgets. UnitInstanceData is filled at runtime, and every Setting method
	/// treats null as an empty slot.
	/// </summary>
	[Serializable]
	public class SettingUnitData
	{
		public UITexture UnitIcon;						//ユニットアイコン
		public UISprite NoUnitIcon;						//ユニットが装備されていない場合のアイコン
		public UILabel UnitDataLabel;					//ユニット情報
		public UILabel UnitSkillLevelLabel;				//ユニットスキルレベル
		public UISprite LimitBreakIcon;					//限界突破アイコン.
		public UISprite RarityIcon;						//レアリティアイコン
		public UILabel RarityLabel;						//レアリティラベル
		public GameObject UnitDetailButtonObj;			//ボタン処理をしてくれるやつ
		[HideInInspector]
		public DRData.DRDataPlayerUnitInstance UnitInstanceData;		//ユニットデータ
	}

	/// <summary>
	/// The slot count comes from this serialized list; extra units passed in are ignored.
	/// </summary>
	[SerializeField]
	protected List<SettingUnitData> UnitDataList = new List<SettingUnitData>();	//ユニット３人分
	[SerializeField]
	private bool IsOtherUserData = false;			//他のユーザーのデータ
	[SerializeField]
	protected SettingUserData UserData;				//ユーザーデータ情報
	protected DRUIMoveSceneStart SlideFadeUIData;	//UI演出の情報
	[SerializeField]
	protected GameObject LastLoginDateLabelObj;		//最終接続日
	protected DRSortButtonManager SortButtonManager;//ソートボタンマネージャ

	protected bool IsFavorite = false;				//お気に入りかどうか

	protected int NowOrderNum = 1;					//表示順
	[SerializeField]
	protected Transform TweenParentTransform;		//Tween揃え用親Transform.

	/*
	 * メンバ
	 */
	protected DRData.DRDataPlayer	PlayerData = null;			//プレイヤーのデータを一時保存
	protected bool	IsIgnoreRarityEffect = false;				// FXレアリティを無視

	/// <summary>
	/// The first unit passed to SetUpUnitData, which the unit detail button opens.
	/// </summary>
	protected DRData.DRDataPlayerUnitInstance SelectPlayersLeader = null;
	protected int NowListOrderIndex = 0;			//ListOrderIndex

	/// <summary>
	/// ユニットデータ(ユーザーデータ)を設定
	/// </summary>
	/// <param name="slideFadeUIData">UI演出の情報</param>
	/// <param name="playerData">プレイヤーのデータ</param>
	/// <param name="inLeaderUnitData">リーダーユニットのデータ</param>
	public void SetUpUnitData(DRUIMoveSceneStart slideFadeUIData, DRData.DRDataPlayer playerData, List<DRData.DRDataPlayerUnitInstance> inLeaderUnitData)
	{
		//アニメーション情報
		SlideFadeUIData = slideFadeUIData;
		//プレイヤーのデータ
		PlayerData = playerData;

		// Cleared before the null check, so a call without player data leaves the detail button
		// inert instead of pointing at an earlier player's leader.
		SelectPlayersLeader = null;
		//プレイヤーデータがないとできない
		if (PlayerData == null)
		{
			// Without player data nothing is redrawn, so labels and slots keep whatever the
			// previous call showed.
			return;
		}

		//属性
		UserData.UserElementSprite.spriteName = DRCommonUIUtility.GetElementSpriteName((DRData.EElement)PlayerData.SecretType,true);
		//名前
		UserData.UserNameLabel.text = PlayerData.Name;
		//ランク
		UserData.UserRankLabel.text = string.Format(Localization.Get("Common_Rank_Value"), PlayerData.Level.ToString());
		//一言
		StringBuilder SB = new StringBuilder();
		// Wraps the greeting in NGUI colour markup, closed again by [-][/c] so the markup does not
		// run past the text.
		SB.Append("[c][502811]");
		SB.Append(PlayerData.Greeting);
		SB.Append("[-][/c]");
		UserData.WordLabel.text = SB.ToString();

		//ユニット人数設定とデータを上書き
		for (int i = 0; i < UnitDataList.Count; i++)
		{
			//通常値をリセット
			UnitDataList[i].UnitInstanceData = null;

			// Example: three slots and two units fill slots 0 and 1, leaving slot 2 null and shown
			// as empty.
			if (i < inLeaderUnitData.Count)
			{
				//上書き
				UnitDataList[i].UnitInstanceData = inLeaderUnitData[i];
			}
		}

		//リーダーを設定。
		SelectPlayersLeader = inLeaderUnitData[0];

		//お気に入りマークの設定
		SettingFavoriteMark();
		//レベルの反映
		SettingLevelLabel();
		//スキルレベルの反映
		SettingSkillLevelLabel();
		//限界突破アイコン
		SettingLimitBreakIcon();
		//アイコンを設定・適合
		SettingFaceIcon();
		//最終接続日の設定
		SettingLastLoginDate();
	}

	public void ChangeUnitDetail()
	{
		// Does nothing unless a leader was set by SetUpUnitData.
		if ( SelectPlayersLeader == null ) return;

		// The current scene name and IsOtherUserData are passed along with the leader to the
		// detail scene.
		DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, SelectPlayersLeader, IsOtherUserData);
	}

	public Transform GetTweenParentTransform() {return TweenParentTransform;}
	public virtual void OnUnitDetailButtonClick()
	{
		ChangeUnitDetail();
	}
	public int GetNowListOrderIndex() { return NowListOrderIndex; }

	/// <summary>
	/// ユニットデータを表示する
	/// </summary>
	void SettingUnitDataLabel()
	{	
		//レベルの反映
		SettingLevelLabel();
	}

	/// <summary>
	/// レベルラベルを設定
	/// </summary>
	protected virtual void SettingLevelLabel()
	{
		//レアリティのアイコンやラベルを即非表示にしとく
		UnitDataList.ForEach((data) =>
		{
			// Rarity widgets start hidden here; only SettingSubDataLabel under the rarity sort
			// shows them again.
			if(data.RarityIcon != null)
			{
				data.RarityIcon.gameObject.SetActive(false);
			}
			if(data.RarityLabel != null)
			{
				data.RarityLabel.gameObject.SetActive(false);
			}

			//未装備ならブランクに
			if (data.UnitInstanceData == null)
			{
				data.UnitDataLabel.text = string.Empty;
				return;
			}

			//表示フラグON
			data.UnitDataLabel.gameObject.SetActive(true);

			//レベルがキャップに到達している場合
			if (data.UnitInstanceData.Level >= data.UnitInstanceData.LevelMax)
			{
				// Example: Level 80 with LevelMax 80 shows the max-level text in pale yellow. The
				// colour keeps the label's current alpha, so a running fade is not reset.
				data.UnitDataLabel.text = Localization.Get("Common_Max_Level");
				//濃ゆい黄色
				data.UnitDataLabel.color = new Color(1, 1, 0.6f, data.UnitDataLabel.alpha);
			}
			else
			{
				//Lv.を表示
				data.UnitDataLabel.text = string.Format(Localization.Get("Common_Now_Level"), data.UnitInstanceData.Level.ToString());
				//白に戻す
				data.UnitDataLabel.color = new Color(1, 1, 1, data.UnitDataLabel.alpha);
			}
		});
	}

	/// <summary>
	/// サブデータ(ソートデータ)を表示する
	/// </summary>
	protected virtual void SettingSubDataLabel()
	{
		//ソートボタン管理コンポーネントが存在しない場合
		if (SortButtonManager == null)
		{
			return;
		}

		//ソートタイプがレアリティの場合は描画を分ける
		if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
		{
			// Under the rarity sort the level label is hidden and blanked, and the rarity icon and
			// label show the unit's Rank instead.
			UnitDataList.ForEach((data) =>
			{
				data.UnitDataLabel.gameObject.SetActive(false);	//ステイタスの項目は非表示
				data.UnitDataLabel.text = string.Empty;			//数値は空白にしておく
				//装備されていない場合
				if (data.UnitInstanceData == null)
				{
					//レアリティのアイコンやラベルを即非表示にしとく
					if (data.RarityIcon != null)
					{
						data.RarityIcon.gameObject.SetActive(false);
					}
					if (data.RarityLabel != null)
					{
						data.RarityLabel.gameObject.SetActive(false);
					}
					return;
				}

				//レアリティのアイコンを表示
				if (data.RarityIcon != null)
				{
					data.RarityIcon.gameObject.SetActive(true);
				}

				//ユニットのレアリティ名を設定
				if (data.RarityLabel != null)
				{
					data.RarityLabel.text = data.UnitInstanceData.Rank.ToString();
					data.RarityLabel.gameObject.SetActive(true);
				}
			});
		}
		else
		{
			UnitDataList.ForEach((data) =>
			{
				//未装備ならブランクに
				if (data.UnitInstanceData == null)
				{
					data.UnitDataLabel.text = string.Empty;
					return;
				}

				//ステータスを取得
				int statusValue = DRSortUtility.GetSortByUnitData(SortButtonManager.NowSortType, data.UnitInstanceData);

				//ユニット情報が一致しなかったらreturn
				if (statusValue < 0)
				{
					// A negative value means the sort type has no number for this unit, and the
					// label keeps its previous text and colour.
					return;
				}

				//ユニットのステイタスに数値をセットする
				data.UnitDataLabel.text = (statusValue >= 0) ? statusValue.ToString() : string.Empty;

				//カラーは薄緑
				data.UnitDataLabel.color = new Color(0.25f, 1, 0, data.UnitDataLabel.alpha);
			});
		}
	}

	/// <summary>
	/// ユニットデータにTweenがある場合は、そちらのデータに差し替える
	/// </summary>
	protected virtual void UpdateUnitDataTween()
	{
		//参照がない場合
		if (DRGlobalCalculateManager.Inst == null)
		{
			return;
		}

		//ソートマネージャ参照がない場合
		if (SortButtonManager == null)
		{
			return;
		}

		// The first slot's value decides for every slot, so UnitDataList must have at least one
		// entry. A value of 0 or more syncs alphas to the shared tween; otherwise the level view
		// is restored.
		int firstSortValue = DRSortUtility.GetSortByUnitData(SortButtonManager.NowSortType, UnitDataList[0].UnitInstanceData);

		//ソート値が取得できる場合
		if (firstSortValue >= 0)
		{
			UnitDataList.ForEach((data) =>
			{
				//同期Tweenのアルファ値に変更
				data.UnitDataLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;

				//ソートタイプがレアリティ以外の場合
				if (SortButtonManager.NowSortType != DRSortUtility.SortTypeID.Rarity)
				{
					// Other sort types only fade the value label; rarity widgets are synced only
					// under the rarity sort.
					return;
				}

				//レアリティに関する値を適用
				if (data.RarityIcon != null)
				{
					data.RarityIcon.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
				}
				if (data.RarityLabel != null)
				{
					data.RarityLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
				}
			});
		}
		else
		{
			//リセットの値で上書きしておく
			SettingLevelLabel();
			//レベルラベルは不透明に戻しておく
			UnitDataList.ForEach((data) =>
			{
				// Set opaque again so level labels are not left at a faded alpha from a previous
				// sort.
				data.UnitDataLabel.alpha = 1.0f;
			});
		}
	}

	/// <summary>
	/// お気に入りマークの設定
	/// </summary>
	protected void SettingFavoriteMark()
	{
		// The mark's visibility follows IsFavorite at the time of the call; a missing mark object
		// is skipped.
		if(UserData.FavoriteObj != null)
		{
			//お気に入りかどうかをメンバからとってくる
			UserData.FavoriteObj.SetActive(IsFavorite);
		}
	}

	/// <summary>
	/// アイコン画像を設定
	/// </summary>
	protected void SettingFaceIcon()
	{
		UnitDataList.ForEach((data) =>
		{
			//ユニットデータがある場合は読み込みを実行する。
			if (data.UnitInstanceData != null)
			{
				// The face texture is loaded asynchronously into UnitIcon, so the icon may appear
				// after this method returns.
				DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, data.UnitInstanceData, data.UnitIcon);
			}

			//ユニットデータがない場合はグレーアウトする。
			if (data.UnitDetailButtonObj != null)
			{
				// The detail button is greyed out when the slot is empty.
				DRCommonUIUtility.ChangeButtonGrayOut(data.UnitInstanceData == null, data.UnitInstanceData != null, data.UnitDetailButtonObj);
			}
			//FaceIconの表示更新
			if (data.UnitIcon != null)
			{
				//ユニット有りと無しで反転
				data.UnitIcon.gameObject.SetActive(data.UnitInstanceData != null);
			}
			//NoIconの更新
			if (data.NoUnitIcon != null)
			{
				// NoIconはユニット情報が無い時のみ
				data.NoUnitIcon.gameObject.SetActive(data.UnitInstanceData == null);
			}
		});
	}

	//スキルレベルラベルの設定
	protected void SettingSkillLevelLabel()
	{
		UnitDataList.ForEach((data) =>
		{

			//スキルレベルラベル
			if (data.UnitSkillLevelLabel == null)
			{
				return;
			}

			// Empty slots and units with no active skill show no skill level.
			if (data.UnitInstanceData == null || data.UnitInstanceData.ActiveSkill == null )
			{
				data.UnitSkillLevelLabel.text = string.Empty;
				return;
			}

			data.UnitSkillLevelLabel.text = string.Format(Localization.Get("Common_Now_Skill_Level"), data.UnitInstanceData.SkillLevel.ToString());
			//レベル限界に達している場合は濃ゆい黄色にする
			if (data.UnitInstanceData.SkillLevel >= data.UnitInstanceData.SkillLevelMax)
			{
				// Unlike the level label, the skill colour always uses full alpha.
				data.UnitSkillLevelLabel.color = new Color(1, 1, 0.6f, 1);
			}
			else
			{
				//レベル限界ではない場合は白にする
				data.UnitSkillLevelLabel.color = Color.white;
			}
		});
	}

	//最終接続日の設定
	private void SettingLastLoginDate()
	{
		if (LastLoginDateLabelObj == null)
		{
			return;
		}
		// PlayerData is non-null here because SetUpUnitData returns before this call when it is
		// null. Elapsed time is measured against server time.
		TimeSpan time = DRServerTime.Time - PlayerData.LastAccessDate;
		UILabel label = LastLoginDateLabelObj.GetComponent<UILabel>();
		//日数
		if (time.Days > 0)
		{
			// Only the largest whole unit is shown: 1 day 5 hours gives the day text with 1, and 3
			// hours 20 minutes gives 3 hours.
			label.text = string.Format(Localization.Get("Common_LastLogin_Date"), time.Days.ToString());
		}
		//時間
		else if (time.Hours > 0)
		{
			label.text = string.Format(Localization.Get("Common_LastLogin_Hour"), time.Hours.ToString());
		}
		//分
		else
		{
			int minute = time.Minutes;
			if (minute < 1)
			{
				// Example: 40 seconds gives 0 minutes, which is shown as 1, so the text is at
				// least 1 minute.
				minute = 1;
			}
			label.text = string.Format(Localization.Get("Common_LastLogin_Minute"), minute.ToString());
		}
	}
	//限界突破アイコンを設定.
	protected void SettingLimitBreakIcon()
	{
		UnitDataList.ForEach((data) =>
		{
			// 設定対象なしなら何もしない.
			if (data.LimitBreakIcon == null)
			{
				return;
			}

			// ユニット未取得.
			if (data.UnitInstanceData == null)
			{
				// 非表示設定.
				data.LimitBreakIcon.gameObject.SetActive(false);
				return;
			}

			bool result = false;
			int count = 0;

			// The icon shows when OverRank is above zero, with OverRank as its count.
			result = (data.UnitInstanceData.PlayerUnitBase.OverRank > 0);
			count = data.UnitInstanceData.PlayerUnitBase.OverRank;

			//限界突破アイコンを表示.
			DRCommonUIUtility.LimitBreakIcon(data.LimitBreakIcon, result, count, 10);
		});
	}
};
