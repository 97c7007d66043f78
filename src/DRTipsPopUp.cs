/*
 * Loads a tips image into RefTipsTexture from an asset path built from the tips ID. The close
 * button closes the popup through the base window.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Tipsポップアップ
/// </summary>
public class DRTipsPopUp :DRPopUpWindowBase 
{
    /// <summary>
    /// Tipsテクスチャ
    /// </summary>
    [SerializeField]
    private UITexture RefTipsTexture;

    #region 初期化処理

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize(int tipsTextureID)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("texture/tips/tex_tips_");
        // D4 pads to four digits, so ID 7 gives texture/tips/tex_tips_0007.bin; larger IDs keep
        // all their digits.
        builder.Append(tipsTextureID.ToString("D4"));
        builder.Append(".bin");

		// テクスチャの初期化
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexPathImageIcon, builder.ToString(), RefTipsTexture);
    }
    #endregion 初期化処理

	#region 画面遷移ハンドル - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
	/// <summary>
	/// ×ボタンでTipsを閉じる
	/// </summary>
	public void OnCloseButtonClick ()
	{
        ClosePopUpWindow();
	}
	#endregion 画面遷移ハンドル - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
}
