/*
 * Holds the demo's 2D and 3D cameras and root objects in static properties, so other code can
 * reach what the direction scene registered. The values are shared by all users, start null, and
 * keep the last object set until replaced. Each Set and Get method only writes or reads its
 * property.
 */
using UnityEngine;

public class DREvolutionSyntheticDirectionUIUtility : MonoBehaviour
{
    /// <summary>
    /// The setters are public too, so assigning a property directly has the same effect as calling
    /// its Set method.
    /// </summary>
    public static GameObject Demo2DCamera { get; set; }
    public static GameObject Demo3DCamera { get; set; }
    public static GameObject Demo2DDefault { get; set; }
    public static GameObject Demo3DDefault { get; set; }

    /// <summary>
    /// 2Dカメラの描画先をセットする
    /// </summary>
    public static void SetDemo2DCamera(GameObject demo2DCamera)
    {
        Demo2DCamera = demo2DCamera;
    }

    /// <summary>
    /// 設定されている2Dカメラを返す
    /// </summary>
    public static GameObject GetDemo2DCamera()
    {
        return Demo2DCamera;
    }

    /// <summary>
    /// 3Dカメラの描画先をセットする
    /// </summary>
    public static void SetDemo3DCamera(GameObject demo3DCamera)
    {
        Demo3DCamera = demo3DCamera;
    }

    /// <summary>
    /// 設定されている3Dカメラを返す
    /// </summary>
    public static GameObject GetDemo3DCamera()
    {
        return Demo3DCamera;
    }

    /// <summary>
    /// 2Dカメラの描画オブジェクトをセットする
    /// </summary>
    public static void SetDemo2DDefault(GameObject demo2DDefault)
    {
        Demo2DDefault = demo2DDefault;
    }

    /// <summary>
    /// 設定されている2D描画オブジェクトを返す
    /// </summary>
    public static GameObject GetDemo2DDefault()
    {
        return Demo2DDefault;
    }

    /// <summary>
    /// 3Dカメラの描画オブジェクトをセットする
    /// </summary>
    public static void SetDemo3DDefault(GameObject demo3DDefault)
    {
        Demo3DDefault = demo3DDefault;
    }

    /// <summary>
    /// 設定されている3D描画オブジェクトを返す
    /// </summary>
    public static GameObject GetDemo3DDefault()
    {
        return Demo3DDefault;
    }
}
