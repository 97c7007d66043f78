/*
 * Turns the server settings dictionary of string keys and values into typed parameter groups, each
 * reading its own keys in its constructor. Every constructor wraps parsing in one try block whose
 * catch swallows the exception, or logs it in LayoutParameters. A failed key therefore stops all
 * later keys of that class and leaves their properties at default values. JSON-valued settings are
 * parsed with MiniJSON into dictionaries. ParameterCommonFunction supplies time-range parsing,
 * debug text for int-keyed dictionaries and a null-checked callback helper.
 */
using System;

namespace DRData
{
    /////////////////////////////////////////////////
    /// <summary>
    /// パラメータクラス
    /// </summary>
    public class UserParameters : ParameterCommonFunction
    {
        public UserParameters(DRDataDictionary<string, string> SettingsDict)
        {
            // Created before the try, so SecretQuestionDict is never null, even when parsing fails
            // early.
            SecretQuestionDict = new DRDataDictionary<int, string>();

            try
            {
                // Each key is read with DRGetValue(key, true). A null result is the only case this
                // class checks before converting.
                var value = SettingsDict.DRGetValue("stamina_recovery_second",true);
                // A null value skips the key and keeps the default 0. A non-numeric string makes
                // Convert.ToInt32 throw, which ends parsing of all remaining keys.
                if (value != null)
                {
                    this.StaminaRecoverySecond = Convert.ToInt32(value);
                }

                value = SettingsDict.DRGetValue("max_gold_amount",true);
                if (value != null)
                {
                    this.GoldMax = Convert.ToInt32(value);
                }

                value = SettingsDict.DRGetValue("max_user_friend_count",true);
                if (value != null)
                {
                    this.FriendCountServerMax = Convert.ToInt32(value);
                }

                value = SettingsDict.DRGetValue("max_user_equipment_count",true);
                if (value != null)
                {
                    this.EquipMentCountServerMax = Convert.ToInt32(value);
                }

                value = SettingsDict.DRGetValue("friend_point_by_assisted_friend",true);
                if (value != null)
                {
                    this.FriendPointHelperFriend = Convert.ToInt32(value);
                }

                value = SettingsDict.DRGetValue("friend_point_by_assisted_without_friend",true);
                if (value != null)
                {
                    this.FriendPointHelperNoFriend = Convert.ToInt32(value);
                }

                //------------------------------------------------
                // 秘密の質問
                value = SettingsDict.DRGetValue("secret_question",true);
                // Expects a JSON object with integer-like keys. For example, {"1":"a","2":"b"}
                // gives entries 1→"a" and 2→"b". int.Parse throws on any non-numeric key.
                var json = MiniJSON.Json.Deserialize(value) as System.Collections.IDictionary;
                if (json != null)
                {
                    foreach (string key in json.Keys)
                    {
                        // Values are stored through ToString, so non-string JSON values are kept
                        // as their text form.
                        SecretQuestionDict.Add(int.Parse(key), json[key].ToString());
                    }
                }

				// Read after the secret questions, so an exception there leaves this value and the
				// one after it at 0.
				value = SettingsDict.DRGetValue("sortie_number_up_require_parts_count",true);
				if (value != null)
				{
					this.SortieNumberUpRequirePartsCount = Convert.ToInt32(value);
				}

                value = SettingsDict.DRGetValue("max_force_feedback_number_by_magic_coin",true);
                if(value != null)
                {
                    // Last key read; any earlier exception leaves this at 0.
                    this.ForceFeedbackMagicCoinDailyMax = Convert.ToInt32(value);
                }
            }
            catch (Exception)
            {
            }
        }

        //StaminaRecoverySec
        public int StaminaRecoverySecond { get; private set; }
        //GoldMax
        public int GoldMax { get; private set; }
		// max_user_friend_count
		public int FriendCountServerMax { get; private set; }
        // EquipMentCountServer
        public int EquipMentCountServerMax { get; private set; }
        // FriendPointHelperFriend
        public int FriendPointHelperFriend { get; private set; }
        // PointHelperNoFriend
        public int FriendPointHelperNoFriend { get; private set; }
        // 秘密の質問
        public DRDataDictionary<int, string> SecretQuestionDict { get; private set; }
		// SortieNumberUpRequirePartsCount
		public int SortieNumberUpRequirePartsCount { get; private set; }
        // max_force_feedback_number_by_magic_coin
        public int ForceFeedbackMagicCoinDailyMax { get; private set; }
        
        public string ParametersToString()
        {
            string secretQuestionsText = string.Empty;
            foreach (var secret in this.SecretQuestionDict)
            {
                secretQuestionsText += string.Format("{0}{1}:{{{2}}}",
                                            secretQuestionsText.Length > 0 ? "," : string.Empty, 
                                            secret.Key, secret.Value);
            }

            // Debug text. Secret questions are printed through
            // DebugParametersForDictionaryIntString, for example " key=1, value=a key=2, value=b".
            // SortieNumberUpRequirePartsCount, EquipMentCountServerMax and
            // ForceFeedbackMagicCoinDailyMax are not included.
            return string.Format("StaminaRecoverySecond=[{0}],GoldMax=[{1}],FriendCountServerMax=[{2}],FriendPointHelperFriend=[{3}],FriendPointHelperNoFriend=[{4}],SecretQuestionDict=[{5}]",
                this.StaminaRecoverySecond, this.GoldMax, this.FriendCountServerMax, this.FriendPointHelperFriend, this.FriendPointHelperNoFriend,
                this.SecretQuestionDict == null ? string.Empty : this.DebugParametersForDictionaryIntString(this.SecretQuestionDict));
        }
    }

    /////////////////////////////////////////////////
    /// <summary>
    /// ユニットパラメータクラス
    /// </summary>
    public class UnitParameters : ParameterCommonFunction
    {
        /// <summary>
        /// Each setting goes through SetSettingsDict, so null values are skipped per key. A parse
        /// exception inside any lambda still ends all the settings after it.
        /// </summary>
        public UnitParameters(DRDataDictionary<string, string> SettingsDict)
        {
            // Created before parsing, so it is never null. The two coefficient dictionaries, by
            // contrast, stay null unless their JSON parses into an object.
            EvolutionCostDict = new DRDataDictionary<int, int>();

            try
            {
                //------------------------------------------------
                // 進化費用
                SetSettingsDict(
                    SettingsDict,
                    "evolution_cost",
                    v =>
                    {
                        // evolution_cost is a JSON object mapping integer keys to integer costs.
                        // For example, {"1":100,"2":250} gives 1→100 and 2→250. Values go through
                        // ToString and int.Parse, so both numbers and numeric strings work.
                        var json = MiniJSON.Json.Deserialize(v) as System.Collections.IDictionary;
                        if (json != null)
                        {
                            foreach (string key in json.Keys)
                            {
                                // int.Parse throws on a non-numeric key or value, and entries
                                // added before the failure remain.
                                EvolutionCostDict.Add(int.Parse(key), int.Parse(json[key].ToString()));
                            }
                        }
                    });

                //------------------------------------------------
                // ユニット所持数限界
                SetSettingsDict(
                    SettingsDict,
                    "max_user_unit_count",
                    v =>
                    {
                        // Reached only when the key holds a non-null value, because
                        // SetSettingsDict filters nulls before calling the lambda.
                        this.UnitCountServerMax = Convert.ToInt32(v);
                    }
                );

                //------------------------------------------------
                // スキルランク
                //------------------------------------------------
                SetSettingsDict(
                    SettingsDict,
                    "composition_skill_rarity_coefficient",
                    v =>
                    {
                        var json = MiniJSON.Json.Deserialize(v) as System.Collections.IDictionary;
                        if (json != null)
                        {
                            // A new dictionary is made only when the JSON is an object. A missing
                            // or malformed setting leaves the property null, so readers have to
                            // handle null.
                            CompositionSkillRankCoefficient = new DRDataDictionary<int, float>();
                            foreach (string key in json.Keys)
                            {
                                // Each value is converted with DBIntegerToFloat, so the JSON is
                                // expected to hold the database integer form, not a literal float.
                                CompositionSkillRankCoefficient.Add(int.Parse(key), DRUtility.Data.DBIntegerToFloat(int.Parse(json[key].ToString())));
                            }
                        }
                    }
                );

                // 合成上昇量
                SetSettingsDict(
                    SettingsDict,
                    "composition_growth",
                    v =>
                    {
                        // composition_growth is an object whose skill_up_percent entry holds a
                        // database integer, converted with DBIntegerToFloat.
                        var json = MiniJSON.Json.Deserialize(v) as System.Collections.IDictionary;
                        if (json != null)
                        {
                            // If skill_up_percent is absent, the lookup yields null and ToString
                            // throws. That ends parsing before the skill-level coefficients are
                            // read.
                            this.SameActiveSkillCompositionUpRate = DRUtility.Data.DBIntegerToFloat(int.Parse(json["skill_up_percent"].ToString()));
                        }
                    }
                );

                //------------------------------------------------
                // スキルレベル
                //------------------------------------------------
                SetSettingsDict(
                    SettingsDict,
                    "composition_unit_skill_level_coefficient",
                    v =>
                    {
                        var json = MiniJSON.Json.Deserialize(v) as System.Collections.IDictionary;
                        if (json != null)
                        {
                            // Same shape as the skill-rank coefficients: integer keys with
                            // database integers converted to float.
                            CompositionUnitSkillLevelCoefficient = new DRDataDictionary<int, float>();
                            foreach (string key in json.Keys)
                            {
                              CompositionUnitSkillLevelCoefficient.Add(int.Parse(key), DRUtility.Data.DBIntegerToFloat(int.Parse(json[key].ToString())));
                            }
                        }
                    }
                );
            }
            catch (Exception)
            {
            }
        }

        // EvolutionCostDict
        public DRDataDictionary<int, int> EvolutionCostDict { get; private set; }
        // max_user_unit_count
        public int UnitCountServerMax { get; private set; }
        // スキルランク値 k1
        public DRDataDictionary<int, float> CompositionSkillRankCoefficient { get; private set; }
        // 合成上昇量
        public float SameActiveSkillCompositionUpRate { get; private set;}
        // スキルレベル値 k2
        public DRDataDictionary<int, float> CompositionUnitSkillLevelCoefficient { get; private set; }

        public string ParametersToString()
        {
            // Debug text covering only EvolutionCostDict and UnitCountServerMax.
            return string.Format("EvolutionCostDict=[{0}],UnitCountServerMax=[{1}]",
                this.EvolutionCostDict == null ? string.Empty : this.DebugParametersForDictionaryIntInt(this.EvolutionCostDict), this.UnitCountServerMax);
        }
    }

    /////////////////////////////////////////////////
    /// <summary>
    /// ガチャパラメータクラス
    /// </summary>
    public class GachaParameters : ParameterCommonFunction
    {
        /// <summary>
        /// Reads the free time windows from one JSON setting first, then two scalar settings. An
        /// exception while handling the JSON therefore skips the flag and the update interval too.
        /// </summary>
        public GachaParameters(DRDataDictionary<string, string> SettingsDict)
        {
            try
            {
                // Expects an object of the form
                // {"period":{"morning":{"start":..,"end":..},"lunch":..,"dinner":..}}.
                var value = SettingsDict.DRGetValue("free_period_period",true);
                var json = MiniJSON.Json.Deserialize(value) as System.Collections.IDictionary;
                if (json != null)
                {
                    // A non-object period value becomes null through the as cast, and
                    // GetFormatTime then returns null for all three windows.
                    var periodJson = json["period"] as System.Collections.IDictionary;
                    this.TimeServiceGachaMorning = GetFormatTime(periodJson, "morning", "start", "end");
                    this.TimeServiceGachaLunch = GetFormatTime(periodJson, "lunch", "start", "end");
                    // Each meal window is handled on its own, so a missing dinner section yields
                    // null for dinner only.
                    this.TimeServiceGachaDinner = GetFormatTime(periodJson, "dinner", "start", "end");
                }

                value = SettingsDict.DRGetValue("free_period_enable",true);
                if (value != null)
                {
                    this.FreeGachaEnable = (Convert.ToInt32(value) == 0) ? true : false;
                }

                // Parsed after the free-gacha flag, so a malformed flag value leaves this at 0.
                value = SettingsDict.DRGetValue("user_gacha_winner_client_update_seconds",true);
                if (value != null)
                {
                    this.GachaWinnerUpdateSecond = Convert.ToInt32(value);
                }
            }
            catch (Exception)
            {
            }
        }

        // 朝ガチャ
        public DRDataTimeConditionClockRange TimeServiceGachaMorning { get; private set; }
        // 昼ガチャ
        public DRDataTimeConditionClockRange TimeServiceGachaLunch { get; private set; }
        // 夜ガチャ
        public DRDataTimeConditionClockRange TimeServiceGachaDinner { get; private set; }
        // フリーガチャの有効/無効
        public bool FreeGachaEnable { get; private set; }
		// user_gacha_winner_client_update_seconds
		public int GachaWinnerUpdateSecond { get; private set; }

        public string ParametersToString()
        {
            // Prints only the three time ranges; a null range prints as empty text.
            return
                string.Format("TimeServiceGachaMorning=[{0}],TimeServiceGachaLunch=[{1}],TimeServiceGachaDinner=[{2}]",
                    this.TimeServiceGachaMorning == null ? string.Empty : this.TimeServiceGachaMorning.ToString(),
                    this.TimeServiceGachaLunch == null ? string.Empty : this.TimeServiceGachaLunch.ToString(),
                    this.TimeServiceGachaDinner == null ? string.Empty : this.TimeServiceGachaDinner.ToString());
        }
    }

    /////////////////////////////////////////////////
    /// <summary>
    /// SNS共通クラス
    /// </summary>
    public class SNSParameters
    {
        /// <summary>
        /// Each raw string is stored as DRGetValue returns it, with no conversion or null check.
        /// </summary>
        public SNSParameters(DRDataDictionary<string, string> SettingsDict)
        {
            try
            {
                // SNS共通投稿メッセージ
                Message = SettingsDict.DRGetValue("sns_message",true);

                // SNS共通投稿URL
                Link = SettingsDict.DRGetValue("sns_link",true);

                // Twitterハッシュタグ
                TwitterHashtag = SettingsDict.DRGetValue("twitter_description",true);
            }
            catch (Exception)
            {
            }
        }

        // Twitterハッシュタグ
        public string TwitterHashtag { get; private set; }

        // SNS共通投稿メッセージ
        public string Message {get; private set;}

        // SNS共通投稿URL
        public string Link {get; private set;}

        /// <summary>
        /// Debug text of the three raw strings; string.Format prints null arguments as empty text.
        /// </summary>
        public string ParametersToString()
        {
            return
                string.Format(",Message=[{0}],Link=[{1}],TwitterHashtag=[{2}]",
                            this.Message, this.Link, this.TwitterHashtag);
        }
    }

    /////////////////////////////////////////////////
    /// <summary>
    /// EconomyParameters
    /// </summary>
    public class EconomyParameters
    {
        /// <summary>
        /// No value here is null-checked. int.Parse or bool.Parse throws on a missing or malformed
        /// value, so the first bad key leaves that property and every later one at 0 or false.
        /// bool.Parse accepts only "true" or "false" text, in any letter case, and rejects "1" or
        /// "0".
        /// </summary>
        public EconomyParameters(DRDataDictionary<string, string> SettingsDict)
        {
            try
            {
                // チケットの消費
                this.CostContinue =
                    int.Parse(SettingsDict.DRGetValue("economy_continue_cost",true));

                // 特別コンティニュー　：　有効・無効
                this.IsUseSpecialContinue =
                    bool.Parse(SettingsDict.DRGetValue("is_use_special_continue",true));

                // 特別コンティニューに必要な魔法石
                this.CostSpecialContinue =
                    int.Parse(SettingsDict.DRGetValue("economy_special_continue_cost",true));
                
                // 特別コンティニュー復活後のスキルゲージ増加量
                this.SpecialContinueRecoverSkillGauge =
                    int.Parse(SettingsDict.DRGetValue("special_continue_recover_skill_gauge",true));

                // チケット一枚消費してスタミナを回復する時のスタミナ
                this.CostStaminaRecover = int.Parse(SettingsDict.DRGetValue("economy_stamina_recover_cost",true));

                // フレンドポイントを1p回復するのに必要な秒数
                this.OneChargeFriendPointSecond =
                    int.Parse(SettingsDict.DRGetValue("friend_point_recovery_second",true));

                // フレンドポイントの回復可能最大値
                this.MaxFriendPoints = int.Parse(SettingsDict.DRGetValue("max_friend_point_charge",true));

                // フレンドポイント1Pあたりの交換枚数
                this.FriendPointExchangeRate =
                    int.Parse(SettingsDict.DRGetValue("friend_point_exchange_rate",true));

                // フレンドポイントでゴールドを交換するときのレートを決める1Pあたりのゴールド量
                this.FriendPointExchangeGoldRate =
                    int.Parse(SettingsDict.DRGetValue("friend_point_exchange_gold_rate",true));

                // スタミナ回復剤を消費する際に最大値を超えた時に回復できるかどうか
                this.IsStaminaExcessRecover = 
                    bool.Parse(SettingsDict.DRGetValue("is_stamina_excess_recover",true));

                // フォースフィードバック:ゴールドで回復で使用する単位時間
                this.ForceFeedbackConsumptionGoldSeconds =
                    int.Parse(SettingsDict.DRGetValue("force_feedback_consumption_gold_seconds", true));

                // フォースフィードバック:ゴールドで回復で使用するゴールド量(ピース回復)
                this.ForceFeedbackConsumpsionGold =
                    int.Parse(SettingsDict.DRGetValue("force_feedback_consumption_gold", true));

                // フォースフィードバック:マジックコインで回復で使用する単位時間
                this.ForceFeedbackConsumptionMagicCoinSeconds =
                    int.Parse(SettingsDict.DRGetValue("force_feedback_consumption_magic_coin_seconds", true));

                // フォースフィードバック:マジックコインで回復で使用するマジックコイン量(溜めていた力を全部回復)
                this.ForceFeedbackConsumpsionMagicCoin =
                    int.Parse(SettingsDict.DRGetValue("force_feedback_consumption_magic_coin", true));
            }
            catch (Exception)
            {
            }
        }

        // コンティニューに必要なチケット枚数
        public int CostContinue { get; private set; }

        // 特別コンティニュー　：　有効・無効
        public bool IsUseSpecialContinue { get; private set; }

        // 特別コンティニューに必要な魔法石
        public int CostSpecialContinue { get; private set; }

        // 特別コンティニュー復活後のスキルゲージ増加量
        public int SpecialContinueRecoverSkillGauge { get; private set; }

        // チケット一枚消費してスタミナを回復する時のスタミナ
        public int CostStaminaRecover { get; private set; }

        // フレンドポイントを1p回復するのに必要な秒数
        public int OneChargeFriendPointSecond { get; private set; }

        // フレンドポイントの回復可能最大値
        public int MaxFriendPoints { get; private set; }

        // フレンドポイント1Pあたりの交換枚数
        public int FriendPointExchangeRate { get; private set; }

        // フレンドポイントでゴールドを交換するときの1ポイントあたりのゴールド量
        public int FriendPointExchangeGoldRate { get; private set; }

        // スタミナ回復剤を消費する際に最大値を超えた時に回復できるかどうか
        public bool IsStaminaExcessRecover { get; private set; }

        // フォースフィードバック:ゴールドで回復で使用する単位時間
        public int ForceFeedbackConsumptionGoldSeconds { get; private set; }

        // フォースフィードバック:ゴールドで回復で使用するゴールド量(ピース回復)
        public int ForceFeedbackConsumpsionGold { get; private set; }

        // フォースフィードバック:マジックコインで回復で使用する単位時間
        public int ForceFeedbackConsumptionMagicCoinSeconds { get; private set; }

        // フォースフィードバック:マジックコインで回復で使用するマジックコイン量(溜めていた力を全部回復)
        public int ForceFeedbackConsumpsionMagicCoin { get; private set; }

        /// <summary>
        /// Debug text limited to the continue and stamina costs.
        /// </summary>
        public string ParametersToString()
        {
            return
                string.Format("CostContinue=[{0}],CostStaminaRecover=[{1}]",
                    this.CostContinue, this.CostStaminaRecover);
        }
    }

    /////////////////////////////////////////////////
    /// <summary>
    /// ServerInfos
    /// </summary>
    public class ServerInfos
    {
        /// <summary>
        /// Store URLs are kept as raw strings, exactly as DRGetValue returns them.
        /// </summary>
        public ServerInfos(DRDataDictionary<string, string> SettingsDict)
        {
            try
            {
                AppUrliOS = SettingsDict.DRGetValue("app_url_ios",true);
                AppUrlAndroid = SettingsDict.DRGetValue("app_url_android",true);
            }
            catch (Exception)
            {
            }
        }

        // iOSのストア対象先
        public string AppUrliOS { get; private set; }
        // Androidのストア対象先
        public string AppUrlAndroid { get; private set; }

        public string ParametersToString()
        {
            return
                string.Format("AppUrliOS=[{0}],AppUrlAndroid=[{1}]",
                    this.AppUrliOS, this.AppUrlAndroid);
        }
    }

    /////////////////////////////////////////////////
    /// <summary>
    /// RevisionParameters
    /// </summary>
    public class RevisionParameters
    {
        /// <summary>
        /// If the first key fails to parse, both revisions stay 0. If only the second fails, the
        /// first keeps its parsed value.
        /// </summary>
        public RevisionParameters(DRDataDictionary<string, string> SettingsDict)
        {
            try
            {
                // resource_clear_revision
                ResourceClearRevision = int.Parse(SettingsDict.DRGetValue("resource_clear_revision",true));

                // master_clear_revision
                MasterClearRevision = int.Parse(SettingsDict.DRGetValue("master_clear_revision",true));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stays 0 when the setting is missing or not an integer.
        /// </summary>
        public int ResourceClearRevision { get; private set; }

        public int MasterClearRevision { get; private set; }

        public string ParametersToString()
        {
            return
                string.Format("ResourceClearRevision=[{0}],MasterClearRevision=[{1}]",
                    this.ResourceClearRevision, this.MasterClearRevision);
        }
    }

    /////////////////////////////////////////////////
    /// <summary>
    /// YellParameters
    /// </summary>
    public class YellParameters
    {
        /// <summary>
        /// The sender value is parsed first, so a failure there also leaves the receiver value at
        /// 0.
        /// </summary>
        public YellParameters(DRDataDictionary<string, string> SettingsDict)
        {
            try
            {
                // 叫び時、送った人が得るスタミナの量
                SenderStaminaRecoveryValue = int.Parse(SettingsDict.DRGetValue("sender_stamina_recovery_value",true));

                // 叫び時、叫びを受けた人が得るスタミナの量
                ReceiverStaminaRecoveryValue = int.Parse(SettingsDict.DRGetValue("receiver_stamina_recovery_value",true));
            }
            catch (Exception)
            {
            }
        }

        public int SenderStaminaRecoveryValue { get; private set; }

        public int ReceiverStaminaRecoveryValue { get; private set; }

        public string ParametersToString()
        {
            return
                string.Format("SenderStaminaRecoveryValue=[{0}],ReceiverStaminaRecoveryValue=[{1}]",
                    this.SenderStaminaRecoveryValue, this.ReceiverStaminaRecoveryValue);
        }
    }

    /////////////////////////////////////////////////
    /// <summary>
    /// SupportUnitParameters
    /// </summary>
    public class SupportUnitParameters
    {
        public SupportUnitParameters(DRDataDictionary<string, string> SettingsDict)
        {
            try
            {
                // Both values are null-checked, so a missing first key keeps 0f without stopping
                // the second read.
                var value = SettingsDict.DRGetValue("support_unit_level_coefficient",true);
                if (value != null)
                {
                    // Stores the float that DBIntegerToFloat derives from the integer setting.
                    this.SupportUnitLevelCoefficient = DRUtility.Data.DBIntegerToFloat(System.Convert.ToInt32(value));
                }

                value = SettingsDict.DRGetValue("support_unit_skill_level_coefficient",true);
                if (value != null)
                {
                    this.SupportUnitSkillLevelCoefficient = DRUtility.Data.DBIntegerToFloat(System.Convert.ToInt32(value));
                }
            }
            catch (Exception)
            {
            }
        }

        // サポートユニットのレベルのパラメータ値 k1
        public float SupportUnitLevelCoefficient { get; private set; }

        // サポートユニットのスキルレベルのパラメータ値 k2
        public float SupportUnitSkillLevelCoefficient { get; private set; }

        /// <summary>
        /// Prints the floats with string.Format's default culture-dependent formatting.
        /// </summary>
        public string ParametersToString()
        {
            return
                string.Format("SupportUnitLevelCoefficient=[{0}],SupportUnitSkillLevelCoefficient=[{1}]",
                    this.SupportUnitLevelCoefficient, this.SupportUnitSkillLevelCoefficient);
        }
    }

    /////////////////////////////////////////////////
    /// <summary>
    /// LayoutParameters
    /// </summary>
    public class LayoutParameters
    {
        public LayoutParameters(DRDataDictionary<string, string> SettingsDict)
        {
            try
            {
                // A missing key sets the flag to true and logs a warning. A non-numeric value
                // throws into the catch, which logs an error and leaves this flag and all later
                // flags false.
                var value = SettingsDict.DRGetValue("ui_friend_code_visible", true);
                if(value != null)
                {
                    this.IsVisibleFriendCode = DRUtility.Data.DBIntegerToBool(System.Convert.ToInt32(value));
                }
                else
                {
                    // Defaulting to true shows the element when the server omits the setting.
                    this.IsVisibleFriendCode = true;
                    DRDataDebug.LogWarning("[LayoutParameters] ui_friend_code_visible data error");
                }

                value = SettingsDict.DRGetValue("ui_etc_serial_invite_visible", true);
                if(value != null)
                {
                    this.IsVisibleEtcSerialInviteButton = DRUtility.Data.DBIntegerToBool(System.Convert.ToInt32(value));
                }
                else
                {
                    this.IsVisibleEtcSerialInviteButton = true;
                    DRDataDebug.LogWarning("[LayoutParameters] ui_etc_serial_invite_visible data error");
                }

                value = SettingsDict.DRGetValue("ui_invite_input_visible", true);
                if(value != null)
                {
                    this.IsVisibleInviteInput = DRUtility.Data.DBIntegerToBool(System.Convert.ToInt32(value));
                }
                else
                {
                    this.IsVisibleInviteInput = true;
                    DRDataDebug.LogWarning("[LayoutParameters] ui_invite_input_visible data error");
                }

                value = SettingsDict.DRGetValue("is_lobi_community_enable", true);
                if(value != null)
                {
                    // Parsed with bool.Parse, unlike the three integer flags above, so the setting
                    // must be "true" or "false" text.
                    this.IsLobiCommunityEnable = bool.Parse(value);
                }
                else
                {
                    this.IsLobiCommunityEnable = true;
                    DRDataDebug.LogWarning("[LayoutParameters] is_lobi_community_enable data error");
                }
            }
            catch (Exception e)
            {
                // Logs the exception; flags assigned before the failure keep their values.
                DRDataDebug.LogError("[SupportUnitParameters] exception=" + e);
            }
        }

        // フレンドコードの表示設定
        public bool IsVisibleFriendCode { get; private set; }

        // 招待コード受け取りボタン表示設定
        public bool IsVisibleEtcSerialInviteButton { get; private set; }

        // 招待コード入力表示設定
        public bool IsVisibleInviteInput { get; private set; }

        // Lobi-INを利用するか
        public bool IsLobiCommunityEnable { get; private set; }
    }

    /////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 共通機能
    /// </summary>
    public class ParameterCommonFunction
    {
		public ParameterCommonFunction()
		{
		}

        /// <summary>
        /// Builds a clock range from Node[NodeKey][ItemKey1] and Node[NodeKey][ItemKey2] by
        /// appending seconds. For example, start "06:00" and end "09:30" become "06:00:00" and
        /// "09:30:00". A null node, a missing section or any exception returns null.
        /// </summary>
        protected DRDataTimeConditionClockRange GetFormatTime(System.Collections.IDictionary Node, string NodeKey, string ItemKey1, string ItemKey2)
        {
            try
            {
                if (Node == null) { return null; }

                var time = Node[NodeKey] as System.Collections.IDictionary;
                if (time == null) { return null; }

                // A missing item yields null, so ToString throws and the catch returns null.
                string startTime = time[ItemKey1].ToString() + ":00";
                string endTime = time[ItemKey2].ToString() + ":00";

                return DRUtility.Data.DBStringsToTimeConditionClockRange(startTime, endTime);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Concatenates each pair as " key=K, value=V". For example, {1:100,2:250} gives " key=1,
        /// value=100 key=2, value=250", and an empty dictionary gives an empty string.
        /// </summary>
        protected string DebugParametersForDictionaryIntInt(DRDataDictionary<int, int> Dict)
        {
            string text = string.Empty;

            foreach (var pair in Dict)
            {
                text += " key=" + pair.Key + ", value=" + pair.Value;
            }

            return text;
        }

        /// <summary>
        /// Same text format as the int-to-int version, used here for string values.
        /// </summary>
        protected string DebugParametersForDictionaryIntString(DRDataDictionary<int, string> Dict)
        {
            string text = string.Empty;

            foreach (var pair in Dict)
            {
                text += " key=" + pair.Key + ", value=" + pair.Value;
            }

            return text;
        }

        /////////////////////////////////
        /// <summary>
        /// セッティングの辞書から値存在チェックして値あり時のみ結果を渡す
        /// </summary>
        protected void SetSettingsDict(DRDataDictionary<string, string> settingsDict, string key, System.Action<string> func)
        {
            // The callback runs only for a non-null value. Exceptions thrown inside it reach the
            // caller's try block and stop the remaining settings.
            var value = settingsDict[key];
            if (value != null)
            {
                func(value);
            }
        }
    }
}
