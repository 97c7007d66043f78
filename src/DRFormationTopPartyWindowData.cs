/*
 * Fills the header of a party window with total HP, total recovery, total cost against a maximum,
 * and the leader skill. RefreshPartyWindowData computes the sums. Each unit's HP and recovery are
 * scaled by a multiplier built from its released support slots, and the difference from the
 * unscaled sums is kept as AddHp and AddRecovery. Two global tween-start events switch each label
 * between the white corrected total and green bonus text. Meanwhile Update copies the shared tween
 * alpha onto a label while it has a positive bonus, and otherwise holds the white total at full
 * alpha.
 */
using UnityEngine;
using DRData;

/// <summary>
/// フォーメーションシーン:部隊編成ウィンドウ上部データ表示用スクリプト
/// </summary>
public class DRFormationTopPartyWindowData : MonoBehaviour
{
	/// <summary>
	/// Serializable so the label references can be assigned in the inspector as one group.
	/// </summary>
	[System.Serializable]
	public class PartyWindowData
	{
		/// <summary>
		/// Total Hp数値表示オブジェクト
		/// </summary>
		public UILabel	TotalHpLabel;
		
		/// <summary>
		/// Total RecoveryPower数値表示オブジェクト
		/// </summary>
		public UILabel	TotalRecoveryLabel;
		
		/// <summary>
		/// リーダースキル名表示オブジェクト
		/// </summary>
		public UILabel		LeaderSkillNameLabel;
		
		/// <summary>
		/// リーダースキル説明表示オブジェクト
		/// </summary>
		public UILabel		LeaderSkillDescriptionLabel;
		
		/// <summary>
		/// Totalコスト
		/// </summary>
		public UILabel		TotalCostLabel;
	}
	
	/// <summary>
	/// 上記データ
	/// </summary>
	public PartyWindowData	WindowData;
	
	
	
	/// <summary>
	/// 補正式をかけた後のHP値を保持
	/// </summary>
	private int	CorrectionTotalHp;
	
	/// <summary>
	/// 補正式をかけた後の回復力を保持
	/// </summary>
	private	int	CorrectionTotalRecovery;
	
	
	
	/// <summary>
	/// HPの補正量
	/// </summary>
	private int	AddHp;
	
	/// <summary>
	/// 回復力の補正量
	/// </summary>
	private	int	AddRecovery;
	
	
	
	/// <summary>
	/// Update
	/// </summary>
	private void	Update()
	{
		// Runs every frame so label alpha follows the global tween continuously.
		this.UpdateParameterDataTween();
	}

	/// <summary>
	/// ステータスのパラメータを更新するようデリゲートのイベントに追加
	/// </summary>
	private void	OnEnable()
	{
		// A level tween start shows the white totals and a sub-data tween start shows the green
		// bonus, so the two events make each label alternate.
		DRGlobalCalculateManager.OnUnitLevelTweenStart		+= this.SettingTotalHpLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart	+= this.SettingCorrectionHpValueLabel;
		
		DRGlobalCalculateManager.OnUnitLevelTweenStart		+= this.SettingTotalRecoveryLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart	+= this.SettingCorrectionRecoveryValueLabel;
	}

	/// <summary>
	/// ステータスのパラメータを更新するようデリゲートのイベントから削除
	/// </summary>
	private void	OnDisable()
	{
		// Removes exactly the four handlers added in OnEnable; these are static events and would
		// otherwise keep calling this component.
		DRGlobalCalculateManager.OnUnitLevelTweenStart		-= this.SettingTotalHpLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart	-= this.SettingCorrectionHpValueLabel;

		DRGlobalCalculateManager.OnUnitLevelTweenStart		-= this.SettingTotalRecoveryLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart	-= this.SettingCorrectionRecoveryValueLabel;
	}
	
	/// <summary>
	/// 部隊編集ウィンドウのユニットデータをセットし、表示に反映する
	/// </summary>
	/// <param name="partyData">部隊データ</param>
	/// <param name="maxCost">最大コスト</param>
	public void	RefreshPartyWindowData( DRDataParty partyData , int maxCost )
	{
		//ユニットが存在しないなら表示は飛ばして「コスト」の要素は指定max値を表示させる
		if( partyData.PlayerUnitList == null 
         || partyData.PlayerUnitList.Count <= 0
         || partyData.PlayerUnitList.TrueForAll( data => data == null )
		)
		{
			// A party counts as empty when the list is null, has no entries or holds only nulls.
			// Cost then shows 0 against maxCost, and the other labels are hidden. partyData itself
			// must not be null.
			this.WindowData.TotalCostLabel.text = Localization.Format( "Formation_TotalCost_Small_Value" , DRCommonUIUtility.GetTotalCostAndMaxCostString( 0 , maxCost ) );
			this.WindowData.TotalHpLabel.gameObject.SetActive( false );
			this.WindowData.TotalRecoveryLabel.gameObject.SetActive( false );
			this.WindowData.LeaderSkillNameLabel.gameObject.SetActive( false );
			this.WindowData.LeaderSkillDescriptionLabel.gameObject.SetActive( false );
			return ;
		}


		// The labels are reactivated because an earlier refresh of an empty party may have hidden
		// them.
		this.WindowData.TotalHpLabel.gameObject.SetActive( true );
		this.WindowData.TotalRecoveryLabel.gameObject.SetActive( true );
		this.WindowData.LeaderSkillNameLabel.gameObject.SetActive( true );
		this.WindowData.LeaderSkillDescriptionLabel.gameObject.SetActive( true );

		int		totalHp	 = 0;
		int		totalRec = 0;

		// The fields are reset so totals from a previous refresh do not carry over.
		CorrectionTotalHp		= 0;
		CorrectionTotalRecovery = 0;
		int totalCost = 0;
		float multi = 1;
		for( int i = 0; i < partyData.PlayerUnitList.Count; i++ )
		{
			if( partyData.PlayerUnitList[ i ] == null )
			{
				continue;
			}
			// The multiplier restarts at 1 for each unit, so supports only boost the unit they are
			// attached to.
			multi = 1;

			totalCost += partyData.PlayerUnitList[ i ].TotalCost;
			// SupportSlots is indexed with the same i as PlayerUnitList, so it must have an entry
			// for every non-null unit position.
			for( int j = 0 ; j < partyData.SupportSlots[ i ].Count ; j++ )
			{
				// Support cost counts only for released slots that hold a unit; locked or empty
				// slots add 0.
				totalCost += partyData.SupportSlots[ i ][ j ].IsReleased && partyData.SupportSlots[ i ][ j ].DBData.PlayerUnit != null ? partyData.SupportSlots[ i ][ j ].DBData.PlayerUnit.Cost : 0;

				if( !partyData.SupportSlots[ i ][ j ].IsReleased )
				{
					continue;
				}
				if( partyData.SupportSlots[ i ][ j ].DBData.PlayerUnit == null )
				{
					continue;
				}

				// Both corrections add to the multiplier. For example, supports giving 0.1 + 0.05
				// and 0.2 + 0 raise it to 1.35, so a unit with HP 1000 contributes 1350 corrected
				// HP.
				multi += partyData.SupportSlots[ i ][ j ].DBData.PlayerUnit.SupportUnitLevelCorrection
					  + partyData.SupportSlots[ i ][ j ].DBData.PlayerUnit.SupportUnitSkillLevelCorrection;
			}

			totalHp  += partyData.PlayerUnitList[ i ].HP;
			totalRec += partyData.PlayerUnitList[ i ].Recovery;

			// The float product is converted to decimal, which keeps at most seven significant
			// digits, and the cast to int then truncates toward zero. For example, 1350.4 becomes
			// 1350.
			CorrectionTotalHp		+= (int)(decimal)( partyData.PlayerUnitList[ i ].HP * multi );
			CorrectionTotalRecovery += (int)(decimal)( partyData.PlayerUnitList[ i ].Recovery * multi );
		}

		// The bonus is the corrected total minus the raw total; it is 0 when no released support
		// slot holds a unit.
		this.AddHp		= this.CorrectionTotalHp		- totalHp;
		this.AddRecovery= this.CorrectionTotalRecovery	- totalRec;

		this.SettingTotalHpLabel();
		this.SettingTotalRecoveryLabel();

		this.WindowData.TotalCostLabel.text = Localization.Format( "Formation_TotalCost_Small_Value" , DRCommonUIUtility.GetTotalCostAndMaxCostString( totalCost , maxCost ) );

		//先頭のユニットのリーダースキルを設定
		DRDataPlayerUnitInstance leaderUnit = partyData.PlayerUnitList[ 0 ];
		// The leader is always index 0. If that slot is empty, both skill labels are cleared even
		// when other units exist.
		if( leaderUnit != null && leaderUnit.LeaderSkill != null )
		{
			this.WindowData.LeaderSkillNameLabel.text			= leaderUnit.LeaderSkill.Name;
			// Descriptions hold a literal backslash-n, which is turned into a real line break for
			// display.
			this.WindowData.LeaderSkillDescriptionLabel.text	= leaderUnit.LeaderSkill.Description.Replace( "\\n" , "\n" );
		}
		else
		{
			this.WindowData.LeaderSkillNameLabel.text			= string.Empty;
			this.WindowData.LeaderSkillDescriptionLabel.text	= string.Empty;
		}
	}

	/// <summary>
	/// HPを表示、通常の白色にしてTweenのアルファ値を1にする
	/// </summary>
	private void	SettingTotalHpLabel()
	{
		this.WindowData.TotalHpLabel.text  = this.CorrectionTotalHp.ToString();
		// The current alpha is reused so switching text and color does not reset the tween fade.
		this.WindowData.TotalHpLabel.color = new Color( 1.0f , 1.0f , 1.0f , this.WindowData.TotalHpLabel.alpha );
	}

	/// <summary>
	/// HPの補正値を表示、緑色にしてTweenのアルファ値を1にする
	/// </summary>
	private void	SettingCorrectionHpValueLabel()
	{
		// Without a positive bonus, the sub-data event shows the white total instead of bonus
		// text.
		if( this.AddHp <= 0 )
		{
			this.SettingTotalHpLabel();
			return ;
		}

		// The bonus amount is put into the localized Common_Now_Doping format and shown in green.
		this.WindowData.TotalHpLabel.text  = string.Format( Localization.Get( "Common_Now_Doping" ) , this.AddHp.ToString() );
		this.WindowData.TotalHpLabel.color = new Color( 0.0f , 1.0f , 0.0f , this.WindowData.TotalHpLabel.alpha );
	}

	/// <summary>
	/// 回復力を表示、通常の白色にしてTweenのアルファ値を1にする
	/// </summary>
	private void	SettingTotalRecoveryLabel()
	{
		this.WindowData.TotalRecoveryLabel.text  = this.CorrectionTotalRecovery.ToString();
		this.WindowData.TotalRecoveryLabel.color = new Color( 1.0f , 1.0f , 1.0f , this.WindowData.TotalRecoveryLabel.alpha );
	}

	/// <summary>
	/// 回復力の補正値を表示、緑色にしてTweenのアルファ値を1にする
	/// </summary>
	private void	SettingCorrectionRecoveryValueLabel()
	{
		// Mirrors the HP case: a bonus of zero or less keeps the white total.
		if( this.AddRecovery <= 0 )
		{
			this.SettingTotalRecoveryLabel();
			return ;
		}

		this.WindowData.TotalRecoveryLabel.text  = string.Format( Localization.Get( "Common_Now_Doping" ) , this.AddRecovery.ToString() );
		this.WindowData.TotalRecoveryLabel.color = new Color( 0.0f , 1.0f , 0.0f , this.WindowData.TotalRecoveryLabel.alpha );
	}

	/// <summary>
	/// ステータスの数値表示Tween更新
	/// </summary>
	protected virtual void	UpdateParameterDataTween()
	{
		// Without the global calculate manager, there is no shared tween to follow, so the labels
		// are left untouched.
		if( DRGlobalCalculateManager.Inst == null )
		{
			return ;
		}
		
		//ユニットの入れ替え等によってHPの補正値がある場合はHPの表示をempty状態にし、Tweenを開始する
		if( AddHp > 0 )
		{
			// With a bonus, the label's alpha follows the shared tween, fading between the total
			// and bonus texts set by the events.
			this.WindowData.TotalHpLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
		else
		{
			// With no bonus, the white total is rewritten at full alpha every frame, overriding
			// any event-driven change.
			this.SettingTotalHpLabel();
			this.WindowData.TotalHpLabel.alpha = 1.0f;
		}
		
		//ユニットの入れ替え等によって回復力の補正値がある場合は回復力の表示をempty状態にし、Tweenを開始する
		if( AddRecovery > 0 )
		{
			this.WindowData.TotalRecoveryLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
		else
		{
			this.SettingTotalRecoveryLabel();
			this.WindowData.TotalRecoveryLabel.alpha = 1.0f;
		}
	}
}
