/*
 * Turns raw string entries of the settings dictionary into typed battle tuning values, one key per
 * property. The constructor reads each key in a fixed order. A key that yields null leaves its
 * property at the type default (0, 0f or null). All conversions share a single try, so the first
 * value that fails to convert stops every later key from being read, and those keys also keep
 * their defaults. Properties are only set in the constructor, so an instance does not change once
 * built.
 */
using System;

namespace DRData
{
	public class BattleParameters
	{
		public BattleParameters( DRDataDictionary<string, string> SettingsDict )
		{
			try
			{
				// Every lookup in this constructor passes true as the second argument, and a null
				// result is the only case treated as a missing key.
				string value = SettingsDict.DRGetValue( "damage_correction_on_advantage", true);
				if( value != null )
				{
					// 属性優位補正値.
					ElementCriticalDamageFactor = System.Convert.ToSingle( value, System.Globalization.CultureInfo.InvariantCulture );
				}
			
				value = SettingsDict.DRGetValue( "damage_correction_on_disadvantage", true);
				if( value != null )
				{
					// 属性不利補正値.
					ElementResistDamageFactor = System.Convert.ToSingle( value, System.Globalization.CultureInfo.InvariantCulture );
				}
			
				value = SettingsDict.DRGetValue( "damage_correction_by_shield_skill", true);
				if( value != null )
				{
					// シールド補正値.
					ShieldDamageReductionFactor = System.Convert.ToSingle( value, System.Globalization.CultureInfo.InvariantCulture );
				}
			
				value = SettingsDict.DRGetValue( "player_shot_hit_action_per_frame", true);
				if( value != null )
				{
					// 自機対(ハイカラー)PlayerShot 衝突アクション回数.
					PlayerShotHitActionPerFrame = System.Convert.ToInt32( value );
				}
			
				value = SettingsDict.DRGetValue( "player_collision_center_y", true);
				if( value != null )
				{
					// プレイヤーシューター プレイヤーシューター 当たり判定中心Y.
					PlayerCollisionCenterY = System.Convert.ToSingle( value, System.Globalization.CultureInfo.InvariantCulture );
				}
			
				value = SettingsDict.DRGetValue( "player_collision_center_z", true);
				if( value != null )
				{
					// プレイヤーシューター プレイヤーシューター 当たり判定中心Z.
					PlayerCollisionCenterZ = System.Convert.ToSingle( value, System.Globalization.CultureInfo.InvariantCulture );
				}
			
				value = SettingsDict.DRGetValue( "player_collision_radius", true);
				if( value != null )
				{                                     
					// プレイヤーシューター プレイヤーシューター 当たり判定半径.
					PlayerCollisionRadius = System.Convert.ToSingle( value, System.Globalization.CultureInfo.InvariantCulture );
				}
			
				value = SettingsDict.DRGetValue( "player_field_shot_shield_collision_radius", true);
				if( value != null )
				{
					// プレイヤーシューター 当たり判定半径(シールド用).
					PlayerFieldShotShieldCollisionRadius = System.Convert.ToSingle( value, System.Globalization.CultureInfo.InvariantCulture );
				}
				value = SettingsDict.DRGetValue( "player_field_shot_life_on_hit_collision_radius", true);
				if( value != null )
				{
					// 自機電撃用 当たり判定半径.
					PlayerFieldShotLifeOnHitCollisionRadius = System.Convert.ToSingle( value, System.Globalization.CultureInfo.InvariantCulture );
				}

				value = SettingsDict.DRGetValue( "battle_skill_penalty_end", true);
				if( value != null )
				{
					// スキル効果終了時ペナルティ.
					BattleSkillPenaltyEnd = System.Convert.ToString( value );
				}

				value = SettingsDict.DRGetValue( "penalty_type_heat", true);
				if( value != null )
				{
					// ペナルティ種類：火傷.
					PenaltyTypeHeat = System.Convert.ToString( value );
				}

				value = SettingsDict.DRGetValue( "penalty_type_curse", true);
				if( value != null )
				{
					// ペナルティ種類：呪い.
					PenaltyTypeCurse = System.Convert.ToString( value );
				}

				value = SettingsDict.DRGetValue( "penalty_type_venom", true);
				if( value != null )
				{
					// ペナルティ種類：毒.
					PenaltyTypeVenom = System.Convert.ToString( value );
				}
				
				value = SettingsDict.DRGetValue( "fever_base_damage", true);
				if( value != null )
				{
					FeverBaseDamage = System.Convert.ToInt32(value);
				}
				
				value = SettingsDict.DRGetValue( "fever_damage_unit_level_correction", true);
				if( value != null )
				{
					// This rate is stored in the table as an integer and turned into a float by
					// DBIntegerToFloat. The text must therefore be an integer even though the
					// property is a float, or the conversion throws.
					FeverDamageUnitLevelCorrection = DRUtility.Data.DBIntegerToFloat(System.Convert.ToInt32(value));
				}
				
				value = SettingsDict.DRGetValue( "advantage_hit_damage_effect_size_rate", true);
				if( value != null )
				{
					AdvantageHitDamageEffectSizeRate = DRUtility.Data.DBIntegerToFloat(System.Convert.ToInt32(value));
				}
				
				value = SettingsDict.DRGetValue( "disadvantage_hit_damage_effect_size_rate", true);
				if( value != null )
				{
					DisadvantageHitDamageEffectSizeRate = DRUtility.Data.DBIntegerToFloat(System.Convert.ToInt32(value));
				}

				value = SettingsDict.DRGetValue( "exp_boost_rank_max", true);
				if( value != null )
				{
					// The two rank maxima and the free continue count are plain integers taken as
					// they are, with no DBIntegerToFloat scaling.
					ExpBoostRankMax = System.Convert.ToInt32(value);
				}

				value = SettingsDict.DRGetValue( "exp_boost_correction", true);
				if( value != null )
				{
					ExpBoostCorrection = DRUtility.Data.DBIntegerToFloat(System.Convert.ToInt32(value));
				}
				
				value = SettingsDict.DRGetValue( "free_continue_rank_max", true);
				if( value != null )
				{
					FreeContinueRankMax = System.Convert.ToInt32(value);
				}
				
				value = SettingsDict.DRGetValue( "free_continue_count_max", true);
				if( value != null )
				{
					FreeContinueCountMax = System.Convert.ToInt32(value);
				}

				value = SettingsDict.DRGetValue( "battle_stopwatch_warning_time_limit", true);
				if( value != null )
				{
					// Read as a 64-bit integer, so this value may exceed the int range that limits
					// the other integer settings.
					WarningTimeLimit = System.Convert.ToInt64(value);
				}
			}
			catch(Exception)
			{
			}
		}

		
		/// <summary>
		/// Set from damage_correction_on_advantage. It stays 0 when that key is absent or when an
		/// earlier key failed to convert.
		/// </summary>
		public float ElementCriticalDamageFactor
		{
			get;
			private set;
		}
	
		
		public float ElementResistDamageFactor
		{
			get;
			private set;
		}
		
		
		/// <summary>
		/// Set from damage_correction_by_shield_skill, with the same default rule as the other
		/// factors.
		/// </summary>
		public float ShieldDamageReductionFactor
		{
			get;
			private set;
		}

		public int PlayerShotHitActionPerFrame
		{
			get;
			private set;
		}

		public float PlayerCollisionCenterY
		{
			get;
			private set;
		}

		public float PlayerCollisionCenterZ
		{
			get;
			private set;
		}

		public float PlayerCollisionRadius
		{
			get;
			private set;
		}

		public float PlayerFieldShotShieldCollisionRadius
		{
			get;
			private set;
		}

		public float PlayerFieldShotLifeOnHitCollisionRadius
		{
			get;
			private set;
		}
		//スキル効果終了時ペナルティ
		public string BattleSkillPenaltyEnd
		{
			get;
			private set;
		}
		//ペナルティ種類、火傷
		public string PenaltyTypeHeat
		{
			get;
			private set;
		}
		//ペナルティ種類、呪い
		public string PenaltyTypeCurse
		{
			get;
			private set;
		}
		
		//ペナルティ種類、毒
		public string PenaltyTypeVenom
		{
			get;
			private set;
		}
		
		public int FeverBaseDamage
		{
			get;
			private set;
		}
		
		public float FeverDamageUnitLevelCorrection
		{
			get;
			private set;
		}
		
		public float AdvantageHitDamageEffectSizeRate
		{
			get;
			private set;
		}
		
		public float DisadvantageHitDamageEffectSizeRate
		{
			get;
			private set;
		}
		public int ExpBoostRankMax
		{
			get;
			private set;
		}
		//経験値ブースト補正
		public float ExpBoostCorrection
		{
			get;
			private set;
		}
		//コンティニュー無料となるランクの最大値
		public int FreeContinueRankMax
		{
			get;
			private set;
		}
		//無料で受けられるコンティニューの最大
		public int FreeContinueCountMax
		{
			get;
			private set;
		}
		//クエストプレイ時間(仕様)
		public Int64 WarningTimeLimit
		{
			get;
			private set;
		}




		
		public string ParametersToString()
		{
			// Only the three damage factors are formatted; the other properties do not appear in
			// this string.
			return string.Format("ElementCriticalDamageFactor=[{0}],ElementResistDamageFactor=[{1}],ShieldDamageReductionFactor=[{2}]", ElementCriticalDamageFactor, ElementResistDamageFactor, ShieldDamageReductionFactor);
		}
	}
}
