/*
 * Shows the current and maximum wave numbers by naming sprites "Battle_WaveNum" plus the number;
 * for example, 3 gives "Battle_WaveNum3".
 */
using UnityEngine;

public class DRUIBattleWaveNum : MonoBehaviour
{
  public UISprite WaveNum;
  public UISprite WaveNumMax;

  public void SetWaveNum(int waveNum)
  {
    WaveNum.spriteName = "Battle_WaveNum" + waveNum.ToString();
  }

  public void SetWaveNumMax(int waveNumMax)
  {
    WaveNumMax.spriteName = "Battle_WaveNum" + waveNumMax.ToString();
  }
}
