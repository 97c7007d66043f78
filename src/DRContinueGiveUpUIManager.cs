/*
 * Shows the hints-and-tips button on enable only when DRBattleUtility.Inst.HintsAndTipsPageHash is
 * non-empty and Orca.IsRecommendPage accepts it, then sizes the background and shifts the data
 * block to match. The click handler checks the hash again before calling Orca.ShowRecommendPage.
 */
using UnityEngine;

public class DRContinueGiveUpUIManager : MonoBehaviour
{
  public GameObject RefHintsAndTipsButtonObj;
  public UISprite RefBackgroundSprite;
  public Transform RefDataTransform;

  private int WithoutHintsAndTipsHeight = 300;
  private int WithHintsAndTipsHeight = 345;
  private Vector3 WithoutHintsAndTipsPosition = new Vector3(0, 0, 0);
  private Vector3 WithHintsAndTipsPosition = new Vector3(0, 65, 0);

  void OnEnable()
  {
    RefHintsAndTipsButtonObj.SetActive( !string.IsNullOrEmpty( DRBattleUtility.Inst.HintsAndTipsPageHash ) &&
                                         (Orca.IsRecommendPage(DRBattleUtility.Inst.HintsAndTipsPageHash) == true) );

    // activeSelf is read right after SetActive, so the layout follows the choice just made: a
    // height of 345 with the data at y 65, or a height of 300 with the data at the origin.
    if (RefHintsAndTipsButtonObj.activeSelf)
    {
      RefBackgroundSprite.height = WithHintsAndTipsHeight;
      RefDataTransform.localPosition = WithHintsAndTipsPosition;
    }
    else
    {
      RefBackgroundSprite.height = WithoutHintsAndTipsHeight;
      RefDataTransform.localPosition = WithoutHintsAndTipsPosition;
    }
  }

  public void OnHintsAndTipsButtonClick()
  {
    // The check is repeated at click time, so a hash that no longer passes IsRecommendPage opens
    // nothing.
    if (Orca.IsRecommendPage( DRBattleUtility.Inst.HintsAndTipsPageHash ) == false)
    {
      return;
    }

    Orca.ShowRecommendPage( DRBattleUtility.Inst.HintsAndTipsPageHash );
  }
}
