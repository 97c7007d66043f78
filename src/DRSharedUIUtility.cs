/*
 * Gives static access to the shared header and bottom-navigation UI manager, which sits as a
 * component on a scene object found by name. The private SharedUIManager property looks the
 * manager up and caches it, and nearly every public method goes through it: when no manager is
 * found, methods do nothing, getters return null and checks return false. The class also holds
 * static state that other screens set and read back: the stamina amount being consumed and whether
 * that display is running, a previous stamina value, and flags for the tap ranges and header
 * updates. GetNowUserStamina works out the current stamina from player data and server time.
 */
using System;
using UnityEngine;
using DRDataDefine;
using DRData;

public class DRSharedUIUtility
{
	// 共通UIのルートのゲームオブジェクト名
	private const	string	GameObjectName = "01_CommonSharedUIRoot";
	// DRSharedUIManager
	private static	DRSharedUIManager SharedManager;
	
    /// <summary>
    /// 共通UIで使用しているマネージャ
    /// </summary>
    private static DRSharedUIManager SharedUIManager
    {
		get
		{
			// The scene is searched only while the cache is null. Unity's overloaded == also
			// treats a destroyed component as null, so a manager lost with its scene is looked up
			// again. While the object is missing, GameObject.Find runs again on every access.
			if( SharedManager == null )
			{
				GameObject	findGameObject;
				findGameObject = GameObject.Find( GameObjectName );
				if( findGameObject != null )
				{
					SharedManager = findGameObject.GetComponent<DRSharedUIManager>();
				}
			}

			// The warning is logged on every access that finds no manager, so each forwarding call
			// made without shared UI adds a log line.
			if( SharedManager == null )
			{
				Debug.LogWarning( GameObjectName + "が見つかれませんでした。" );
			}

	        return SharedManager;
		}
    }

    /// <summary>
    /// 共通UIを有効化する
    /// </summary>
    /// <param name="upsideUI">上部のヘッダーUIを表示するなら、true</param>
    /// <param name="bottomUI">下部のナビゲーションを表示するなら、true</param>
    /// <param name="scrollMessageUI">スクロールメッセージを表示するなら、true</param>
    /// <param name="upsideUITapRange">上部UIのタップ範囲を動かすなら、true</param>
    public static void EnableSharedUI(bool upsideUI = true, bool bottomUI = true, bool scrollMessageUI = true, bool upsideUITapRange = true, bool ignoreMoveUI = false)
    {
        // Each forwarding method reads the property twice, once for the guard and once for the
        // call. The second read is cheap because the first one cached the manager.
        if (SharedUIManager == null)
            return;

        SharedUIManager.EnableSharedUI(upsideUI, bottomUI, scrollMessageUI, upsideUITapRange, ignoreMoveUI);
    }

    /// <summary>
    /// 共通UIを無効化する
    /// </summary>
    public static void DisableSharedUI()
    {
        if (SharedUIManager == null)
            return;

        SharedUIManager.DisableSharedUI();
    }

    /// <summary>
    /// スクロールメッセージを動かし始める
    /// </summary>
    public static void StartScrollMessageMove()
    {
        if (SharedUIManager == null)
            return;

        SharedUIManager.StartScrollMessageMove();
    }


    /// <summary>
    /// フォーカスされているボタンをボタン情報を含めて同期開始
    /// </summary>
    public static void SetUpFocusGlobalButtonData(GlobalButtonCategoryTypeID typeID)
    {
        if (SharedUIManager == null)
            return;

        SharedUIManager.SetUpFocusGlobalButtonData(typeID);
    }

    public enum GlobalButtonCategoryTypeID
    {
        None,
        Home,
        Formation,
        Quest,
        Gacha,
        Friend,
        Other,
    }

    /// <summary>
    /// ボタンのスライドフェード情報を設定する
    /// </summary>
    public static void SetUpGlobalButtonSlideFadeData(DRUIMoveSceneStart slideFadeUIData, bool isHomeSceneSlideFade, bool isFormationSceneSlideFade, bool isQuestSceneSlideFade, bool isGachaSceneSlideFade, bool isFriendSceneSlideFade, bool isOtherSceneSlideFade)
    {
        if(SharedUIManager == null)
            return;

        SharedUIManager.SetUpGlobalButtonSlideFadeData(slideFadeUIData, isHomeSceneSlideFade, isFormationSceneSlideFade, isQuestSceneSlideFade, isGachaSceneSlideFade, isFriendSceneSlideFade, isOtherSceneSlideFade);
    }

    public static DRSharedUIManager.SlideFadeButtonData GetSlideFadeButtonData()
    {
        if(SharedUIManager == null)
        {
            return null;
        }
        return SharedUIManager.SlideFadeData;
    }

    public static GameObject GetSharedBottomButtonImage()
    {
        if(SharedUIManager == null)
            return null;
        else
            return SharedUIManager.BottomButtonImageObj;
    }
    public static DRSharedUIManager.BottomButtonObjectData GetSharedBottomButtonData()
    {
        if(SharedUIManager == null)
            return null;
        else
            return SharedUIManager.BottomButtonData;
    }
    public static DRSharedUIManager.BottomButtonIconObjectData GetSharedBottomButtonIconData()
    {
        if(SharedUIManager == null)
            return null;
        else
            return SharedUIManager.BottomButtonIconData;
    }
    public static DRSharedUIManager.BottomNameIconObjectData GetSharedBottomButtonNameData()
    {
        if(SharedUIManager == null)
            return null;
        else
            return SharedUIManager.BottomNameIconData;
    }
    /// <summary>
    /// Only records the amount and raises the in-progress flag for readers of GetConsumptionStamina
    /// and GetNowConsumptionStaminaDirection. The player's stamina data is not changed here.
    /// EndConsumptionStamina sets both back to 0 and false.
    /// </summary>
    public static void StartConsumptionStamina(int consumptionStamina)
    {
        ConsumptionStamina = consumptionStamina;
        NowConsumptionStaminaDirection = true;
    }
    public static void EndConsumptionStamina()
    {
        ConsumptionStamina = 0;
        NowConsumptionStaminaDirection = false;
    }
    /// <summary>
    /// 現在のユーザーのスタミナを取得
    /// </summary>
    public static int GetNowUserStamina()
    {
        double nowStamina = DRDataManager.Instance.UserManager.Player.Stamina;
        // Recovery is worked out only below the maximum; at or above it, the stored value is
        // returned unchanged apart from the int cast.
        if(DRDataManager.Instance.UserManager.Player.Stamina < DRDataManager.Instance.UserManager.Player.StaminaMax)
        {
            TimeSpan elapsedTime = DRServerTime.Time - DRDataManager.Instance.UserManager.Player.StaminaLastUpdate;
            // Divides seconds elapsed since the last server update by the seconds per point, which
            // gives fractional points. Example: stamina 10, max 50, 700 s elapsed, 300 s per point
            // gives 10 + 2.33, floored to 12. If the seconds per point is zero, the double
            // division gives infinity, which the clamp below turns into the maximum.
            double recoveredStamina = elapsedTime.TotalSeconds / DRDataManager.Instance.ParameterManager.UserParameters.StaminaRecoverySecond;
            nowStamina = Math.Floor(DRDataManager.Instance.UserManager.Player.Stamina + recoveredStamina);
            if(nowStamina > DRDataManager.Instance.UserManager.Player.StaminaMax)
                nowStamina = DRDataManager.Instance.UserManager.Player.StaminaMax;
        }
        return (int)nowStamina;
    }
    public static void SetOldUserStamina(int oldStamina)
    {
        OldUserStamina = oldStamina;
    }
    public static int GetOldUserStamina()
    {
        return OldUserStamina;
    }
    public static int GetConsumptionStamina()
    {
        return ConsumptionStamina;
    }
    public static bool GetNowConsumptionStaminaDirection()
    {
        return NowConsumptionStaminaDirection;
    }
    /// <summary>
    /// These static fields start at 0 and false and keep their values across scenes until they are
    /// set again.
    /// </summary>
    private static int OldUserStamina = 0;
    private static bool NowConsumptionStaminaDirection = false;
    private static int ConsumptionStamina = 0;

    public static void ChangeHomeBadge()
    {
        if(SharedUIManager == null) return;
        SharedUIManager.ChangeHomeBadge();
    }
    public static void ChangeQuestBadge()
    {
        if(SharedUIManager == null) return;
        SharedUIManager.ChangeQuestBadge();
    }
    public static void ChangeFriendBadge()
    {
        if(SharedUIManager == null) return;
        SharedUIManager.ChangeFriendBadge();
    }
    public static void ChangeGachaBadge()
    {
        if(SharedUIManager == null) return;
        SharedUIManager.ChangeGachaBadge();
    }

    public static bool CheckActiveStartRareGacha()
    {
        if(SharedUIManager == null) return false;
        return SharedUIManager.CheckActiveStartRareGacha();
    }

    public static bool CheckActiveStartExchangeReward()
    {
        if(SharedUIManager == null) return false;
        return SharedUIManager.CheckActiveStartExchangeReward();
    }

	/// <summary>
	/// All three flags start true. IsUpdateUpsideData and IsEnableUpsideTapRange are only stored
	/// and read back here. The bottom flag is also passed to the manager's colliders.
	/// </summary>
	private static bool IsUpdateUpsideData = true;
    private static bool IsEnableUpsideTapRange = true;
    private static bool IsEnableBottomTapRange = true;
	public static void SetIsEnableUpsideTapRange(bool enable)
	{
        IsEnableUpsideTapRange = enable;
	}
	public static bool GetIsEnableUpsideTapRange()
	{
        return IsEnableUpsideTapRange;
	}
	public static void SetSharedBottomButtonEnable(bool enable)
	{
        IsEnableBottomTapRange = enable;
		// The flag is stored before the null guard on the manager, so it is kept even when the
		// manager is absent.
		if(SharedUIManager == null) return;
		SharedUIManager.SwitchBottomButtonCollider( enable );
	}
	public static bool GetIsEnableBottomTapRange()
	{
        return IsEnableBottomTapRange;
	}

	public static void SetIsUpdateUpsideData(bool isUpdateUpsideData)
	{
		IsUpdateUpsideData = isUpdateUpsideData;
	}
	public static bool GetIsUpdateUpsideData()
	{
        return IsUpdateUpsideData;
	}
	
	/// <summary>
	/// ヘッダー情報取得
	/// </summary>
	public static DRSharedUIManager.HeaderUIData GetHeaderResultData()
	{
		// Returns null when no manager is found, so callers must check before using the header
		// data.
		if(SharedUIManager == null)
		{
			return null;
		}
		else
		{
			return SharedUIManager.GetHeaderResultData();
		}
	}
	
	/// <summary>
	/// ヘッダーの表示状態変更
	/// </summary>
	/// <param name="isEnableResultMode"></param>
	public static void SwitchHeaderStatus(bool isEnableResultMode)
	{
		// Without a manager the call is dropped; the property still logs its warning.
		if(SharedUIManager != null)
		{
			SharedUIManager.SwitchHeaderStatus(isEnableResultMode);
		}
	}

}
