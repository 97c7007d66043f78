/*
 * Holds static state for the gacha demo: the result count, debug route settings, charge timing
 * values, and the cameras and demo roots that DRGachaGetDemoUIManager registers at scene start.
 * Because these values are static, they outlive the scene object that set them, so a getter
 * returns whatever was set last. A GameObject destroyed since then is still referenced, and in
 * Unity it compares equal to null. The Set and Get methods only assign or return the public
 * properties, so calling them and using the properties directly have the same effect.
 */
using UnityEngine;

//==================================================================================================
// ガシャデモUIの共通ユーティリティ.
//==================================================================================================
public class DRGachaGetDemoUIUtility
{
    /// <summary>
    /// 取得排出予定フラグ.
    /// </summary>
    /// Public Value****************************************************************************************
    public static int GachaResultCount = 0;

    /// <summary>
    /// デバッグ方向を取得するフラグ.
    /// </summary>
    /// Public Value****************************************************************************************
    public static bool DebugDirectionCheck;

    /// <summary>
    /// 指定デバッグ方向番号.
    /// </summary>
    /// Public Value****************************************************************************************
    public static int DebugDirectionSelectRoute;

    /// <summary>
    /// 指定デバッグ方向百の位番号.
    /// </summary>
    /// Public Value****************************************************************************************
    public static int DebugDirectionRank = 1;

    /// <summary>
    /// 闇リアガチャ演出のチャージボタンを押した後に離せるまでの待ち時間.
    /// </summary>
    /// Public Value****************************************************************************************
    public static readonly float WaitAfterChargeButtonReleaseTimer = 0.5f;

    /// <summary>
    /// 闇ガチャ演出のチャージボタンエネルギーが満タンになり、放出するまでの待ち時間.
    /// </summary>
    /// Public Value****************************************************************************************
    public static readonly float WaitEnergyChargeFlashTimer = 0.9f;

    /// <summary>
    /// デモ2Dカメラ.
    /// </summary>
    /// Private member Value*********************************************************************************
    public static GameObject Demo2DCamera { get; set; }

    /// <summary>
    /// デモ3Dカメラ.
    /// </summary>
    /// Private member Value*********************************************************************************
    public static GameObject Demo3DCamera { get; set; }

    /// <summary>
    /// 2Dデモゲームオブジェ.
    /// </summary>
    /// Private member Value*********************************************************************************
    public static GameObject Demo2DDefault { get; set; }

    /// <summary>
    /// デモ2D中間ゲームオブジェ.
    /// </summary>
    /// Private member Value*********************************************************************************
    public static GameObject Demo2DMiddle { get; set; }

    /// <summary>
    /// 3Dデモゲームオブジェ.
    /// </summary>
    /// Private member Value*********************************************************************************
    public static GameObject Demo3DDefault { get; set; }

    //===========================================================================================================
    //===========================================================================================================
    public static void SetDemo2DCamera( GameObject demo2DCamera )
    {
        // Called from the demo manager's OnStartScene with the 2D camera. A later call replaces
        // the previous reference.
        DRGachaGetDemoUIUtility.Demo2DCamera = demo2DCamera;
    }

    //===========================================================================================================
    //===========================================================================================================
    public static GameObject GetDemo2DCamera()
    {
        // Returns null until a set call has run, because an auto-property starts as null.
        return DRGachaGetDemoUIUtility.Demo2DCamera;
    }
    
    //===========================================================================================================
    //===========================================================================================================
    public static void SetDemo3DCamera( GameObject demo3DCamera )
    {
        // Receives the 3D camera, which the manager resets to the origin with a 60 degree field of
        // view right after this call.
        DRGachaGetDemoUIUtility.Demo3DCamera = demo3DCamera;
    }

    //===========================================================================================================
    //===========================================================================================================
    public static GameObject GetDemo3DCamera()
    {
        // Returns the last registered 3D camera, which may be one destroyed since then.
        return DRGachaGetDemoUIUtility.Demo3DCamera;
    }

    //===========================================================================================================
    //===========================================================================================================
    public static void SetDemo2DDefault( GameObject demo2DDefault )
    {
        // Stores the 2D default demo root; each scene start overwrites it.
        DRGachaGetDemoUIUtility.Demo2DDefault = demo2DDefault;
    }

    //===========================================================================================================
    //===========================================================================================================
    public static GameObject GetDemo2DDefault()
    {
        // Returns the stored 2D default root, or null if none has been set.
        return DRGachaGetDemoUIUtility.Demo2DDefault;
    }

    //===========================================================================================================
    //===========================================================================================================
    public static void SetDemo2DMiddle( GameObject demo2DMiddle )
    {
        // Stores the 2D middle demo root passed in by the manager.
        DRGachaGetDemoUIUtility.Demo2DMiddle = demo2DMiddle;
    }

    //===========================================================================================================
    //===========================================================================================================
    public static GameObject GetDemo2DMiddle()
    {
        // Returns the stored 2D middle root without checking whether it is still alive.
        return DRGachaGetDemoUIUtility.Demo2DMiddle;
    }

    //===========================================================================================================
    //===========================================================================================================
    public static void SetDemo3DDefault( GameObject demo3DDefault )
    {
        // Stores the 3D default root, which is also the parent of the route creator the manager
        // instantiates.
        DRGachaGetDemoUIUtility.Demo3DDefault = demo3DDefault;
    }

    //===========================================================================================================
    //===========================================================================================================
    public static GameObject GetDemo3DDefault()
    {
        // Returns the stored 3D default root, or null before any set.
        return DRGachaGetDemoUIUtility.Demo3DDefault;
    }
}
