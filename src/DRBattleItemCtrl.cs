/*
 * Drives one battle item slot in the battle UI. It holds the item data, the remaining count and
 * the cooldown, and keeps the icon, count label, cooldown fill bar, select frame and button
 * collider in step with them. Initialize sets that state and starts the async icon load. For a
 * summon skill it also starts a summon prefab load, which clears IsLoadedSummonPrefab until the
 * load's callback runs. Update counts the cooldown down each frame, while ConsumeOneItem, Resume
 * and FinishCooldown change the count or cooldown and then re-run the same view refreshes. The
 * collider refresh reads DRBattleItemManager.Inst, so that instance must be set before any slot is
 * initialized.
 */
using UnityEngine;
using System.Text;
using System;

public class DRBattleItemCtrl : MonoBehaviour
{
	//--------------------------------------------------------------------------
	//
	// 定数
	//
	//--------------------------------------------------------------------------

	private const float	IconSizeDefaultSize	= 88f;	// アイコンテクスチャのデフォルトの大きさ

	//--------------------------------------------------------------------------
	//
	// プロパティ
	//
	//--------------------------------------------------------------------------

	#region ref prefab
	/// <summary> アイテムUIのルートのゲームオブジェクト </summary>
	[SerializeField]
	GameObject RefBattleItemUIRoot;
	/// <summary> アイテムアイコン </summary>
	[SerializeField]
	UITexture RefBattleItemIconTexture;
	/// <summary> アイテムの所持数ラベル </summary>
	[SerializeField]
	UILabel RefBattleItemAmountLabel;
	/// <summary> ボタンについているBoxCollider2D </summary>
	[SerializeField]
	BoxCollider2D RefBattleItemButtonCollider;
	/// <summary> クールダウンを表すプログレスバー </summary>
	[SerializeField]
	UISprite RefBattleItemCooldownDuration;
	/// <summary> 選択枠 </summary>
	[SerializeField]
	UISprite RefBattleItemSelectFrame;
	#endregion

	#region property

	/// <summary> バトルアイテムのデータ </summary>
	public DRData.DRDataBattleItem BattleItemData
	{
		get;
		private set;
	}
	/// <summary> サモンプレハブのロードが終了したか </summary>
	public bool IsLoadedSummonPrefab
	{
		get;
		set;
	}
	/// <summary> バトルアイテムの所持数 </summary>
	public int ItemAmount
	{
		get;
		private set;
	}
	/// <summary> クールダウンの時間 </summary>
	public float CooldownDuration
	{
		get;
		private set;
	}

	#endregion

	//--------------------------------------------------------------------------
	//
	// メソッド
	//
	//--------------------------------------------------------------------------
	
	void Update()
	{
		// Runs every frame, but the countdown is gated by IsCanUpdateBattleItemCooldownDuration,
		// so empty slots and items with no cooldown do nothing here.
		UpdateCooldownDuration ();
	}

	void OnStartScene()
	{
	}

	void OnFinishScene()
	{
	}

	#region public method

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( DRData.DRDataBattleItem battleItem, int itemAmount )
	{
		this.BattleItemData = battleItem;
		// Starts true so that slots without a summon skill, or without data, never hold back
		// DRBattleItemManager.IsEndInitializeSetting. LoadSummonPrefab sets it false only when it
		// actually starts a load.
		this.IsLoadedSummonPrefab = true;
		this.ItemAmount = itemAmount;
		this.CooldownDuration = 0f;

		// Both loaders return at once when BattleItemData is null, which is the path the
		// parameterless overload takes.
		LoadBattleItemIconTexture();
		LoadSummonPrefab();
		// Besides refreshing label, collider and colours, this hides the select frame and the slot
		// root; the slot stays hidden until ShowUI(true) is called.
		InitializeBattleItemUI();
	}

	/// <summary>
	/// 初期化 バトルアイテムデータがない時に使用
	/// </summary>
	public void Initialize()
	{
		// Empty slot: with null data and a count of zero, the collider stays disabled and the icon
		// is tinted grey.
		Initialize( null, 0 );
	}

	/// <summary>
	/// 復帰
	/// </summary>
	public void Resume( int itemAmount, float cooldownDuration )
	{
		// Restores saved state without reloading assets. The cooldown is taken as given rather
		// than reset to CoolTime, so a saved 3.5 seconds resumes with 3.5 seconds left.
		this.ItemAmount = itemAmount;
		this.CooldownDuration = cooldownDuration;

		UpdateBattleItemAmountLabelText();
		UpdateBattleItemButtonCollider();
		UpdateBattleItemBodyColor();
		UpdateBattleItemCooldownDurationActive();
		// With the 3.5 above and a CoolTime of 10, the bar starts at 0.35 fill.
		UpdateBattleItemCooldownDurationView();
	}

	/// <summary>
	/// 使用
	/// </summary>
	public void ConsumeOneItem()
	{
		--this.ItemAmount;
		// Cooldown restarts at the item's full CoolTime, which needs BattleItemData to be set.
		this.CooldownDuration = BattleItemData.CoolTime;
		
		UpdateBattleItemAmountLabelText();
		UpdateBattleItemButtonCollider();
		UpdateBattleItemBodyColor();
		UpdateBattleItemCooldownDurationActive();
		// Refreshing the fill now makes the bar show 1 at once, before Update first ticks it down.
		UpdateBattleItemCooldownDurationView();
	}

	/// <summary>
	/// UIのアクティブを設定
	/// </summary>
	public void ShowUI( bool active )
	{
		RefBattleItemUIRoot.SetActive( active );
	}

	/// <summary>
	/// クールダウンを終了させる
	/// </summary>
	public void FinishCooldown()
	{
		// Zero rather than a negative value: the countdown gate stops, and the collider and colour
		// checks see no cooldown. The bar is set to full but is then hidden by
		// UpdateBattleItemCooldownDurationActive.
		this.CooldownDuration = 0f;
		ResetCooldownDurationView();
		UpdateBattleItemButtonCollider();
		UpdateBattleItemBodyColor();
		UpdateBattleItemCooldownDurationActive();
	}

	/// <summary>
	/// 選択時の表示フレームのアクティブを設定
	/// </summary>
	public void SetSelectFrameActive( bool active )
	{
		// Writes only when the state differs.
		if( RefBattleItemSelectFrame.enabled != active ) RefBattleItemSelectFrame.enabled = active;
	}

	/// <summary>
	/// 表示状態が変わったときの当たり判定の更新
	/// </summary>
	public void UpdateCollision()
	{
		// The manager calls this after its hide flag changes, because the collider depends on
		// IsBattleItemUIHide.
		UpdateBattleItemButtonCollider();
	}

	#endregion

	void LoadSummonPrefab()
	{
		if( BattleItemData == null ) return;

		// Only a player-damage skill action can carry a summon; for any other action type the cast
		// gives null and nothing is loaded.
		DRData.DRDataActiveSkillActionPlayerDamage action = BattleItemData.Skill.Action as DRData.DRDataActiveSkillActionPlayerDamage;
		if( action != null && action.IsSummon )
		{
			// Cleared before the request so the manager reports not-ready until the completion
			// callback sets it back to true.
			this.IsLoadedSummonPrefab = false;

			// The summon ID is zero-padded to four digits, e.g. 12 becomes "0012".
			DRAssetBundlePrefabStockManager.Inst.AddSummonPrefab( new StringBuilder( action.SummonID.Value.ToString( "D4" ) ),
			                                                     new DRAssetBundlePrefabStockManager.OnComplete( () =>
			{
				this.IsLoadedSummonPrefab = true;
			} ) );
		}
	}

	void InitializeBattleItemUI()
	{
		UpdateBattleItemAmountLabelText();
		UpdateBattleItemButtonCollider();
		UpdateBattleItemBodyColor();
		UpdateBattleItemCooldownDurationActive();
		SetSelectFrameActive( false );
		ShowUI( false );
	}

	void UpdateBattleItemAmountLabelText()
	{
		// For example, a count of 3 shows as "×3".
		RefBattleItemAmountLabel.text = "×" + ItemAmount.ToString();
	}

	void UpdateBattleItemButtonCollider()
	{
		// The button is unpressable while out of stock, while cooling down, or while the whole
		// item bar is slid away.
		if( ItemAmount == 0 || 0 < CooldownDuration || DRBattleItemManager.Inst.IsBattleItemUIHide)
		{
			if( RefBattleItemButtonCollider ) RefBattleItemButtonCollider.enabled = false;
		}
		else
		{
			if( !RefBattleItemButtonCollider.enabled ) RefBattleItemButtonCollider.enabled = true;
		}
	}
	
	void UpdateBattleItemBodyColor()
	{
		// Same stock and cooldown test as the collider, without the hide flag. An unusable item is
		// tinted to quarter brightness; otherwise it is plain white.
		if( ItemAmount == 0 || 0 < CooldownDuration )
		{
			Color color = new Color( 0.25f, 0.25f, 0.25f, 1f );
			RefBattleItemIconTexture.color = color;
			RefBattleItemAmountLabel.color = color;
		}
		else
		{
			Color color = new Color( 1f, 1f, 1f, 1f );
			RefBattleItemIconTexture.color = color;
			RefBattleItemAmountLabel.color = color;
		}
	}

	void UpdateCooldownDuration()
	{
		if( IsCanUpdateBattleItemCooldownDuration() )
		{
			// Counts down on the PlayerUnit delta time only while DRBattleUtility allows active timers,
			// so the cooldown pauses whenever that flag is off.
			CooldownDuration -= DRTime.deltaTime[ (int)DRTime.Group.PlayerUnit ];
			UpdateBattleItemCooldownDurationView();

			// The value can overshoot below zero by up to one frame's delta. The views switch back
			// to the ready state here, and later frames stop because the gate rejects values at or
			// below zero.
			if( CooldownDuration < 0f )
			{
				ResetCooldownDurationView();
				UpdateBattleItemButtonCollider();
				UpdateBattleItemBodyColor();
				UpdateBattleItemCooldownDurationActive();
			}
		}
	}

	bool IsCanUpdateBattleItemCooldownDuration()
	{
		// Pauses for an empty slot, for no cooldown left, or while DRBattleUtility reports that
		// active timers are stopped.
		if( BattleItemData == null || CooldownDuration <= 0f || !DRBattleUtility.Inst.IsCanUpdateActiveTimer ) return false;
		return true;
	}

	void UpdateBattleItemCooldownDurationActive()
	{
		// The bar shows only for an item still in stock and cooling; an empty stack hides it even
		// mid-cooldown.
		bool active = ItemAmount > 0 && CooldownDuration > 0f;
		RefBattleItemCooldownDuration.gameObject.SetActive( active );
	}

	//------------------------------------------------------------------
	// テクスチャの読み込み
	//------------------------------------------------------------------
	void LoadBattleItemIconTexture()
	{
		if( BattleItemData == null ) return;

		DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexBattleItem,
		                               BattleItemData,
		                               RefBattleItemIconTexture );
	}

	void UpdateBattleItemCooldownDurationView()
	{
		// Fraction of the cooldown left, going from 1 just after use toward 0. A CoolTime of zero
		// or less gives 0 instead of dividing by it. Example: CoolTime 8 with 2 seconds left gives
		// 0.25.
		float durationRate = BattleItemData.CoolTime <= 0 ? 0f : CooldownDuration / BattleItemData.CoolTime;
		RefBattleItemCooldownDuration.fillAmount = durationRate;
	}

	void ResetCooldownDurationView()
	{
		// Full fill; on this path the bar is hidden right after by
		// UpdateBattleItemCooldownDurationActive.
		RefBattleItemCooldownDuration.fillAmount = 1f;
	}
}
