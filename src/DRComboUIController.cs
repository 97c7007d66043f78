/*
 * Drives the combo counter UI. It shows or hides the counter and rank label, sets the gauge
 * tiling, and on each counter update takes a pooled charge effect at this object and replays the
 * counter tweens. Initialize must run first, because it caches the transform whose position and
 * rotation PlaySetCounter hands to the effect.
 */
using UnityEngine;

public class DRComboUIController : MonoBehaviour
{
    public GameObject RefPrinevoCounterObj;
    public GameObject RefBokkomboLabelObj;

    public UISprite RefBokkomboSprite;

    public DRComboCounter RefComboCounter;
    public UITweener[] RefSetCounterTweens;
    public UITweener[] RefBokkomboTweens;

    public DRComboUVComponent RefComboUVComp;

    public Transform RefSetCounterParent;


    private Transform _setCounterEffect;
    private Transform _setMaxCounterEffect;

    private Transform _myTransform;

    public void Initialize()
    {
        // 初期化	
        RefPrinevoCounterObj.SetActive( false );
        RefBokkomboLabelObj.SetActive( false );
        _myTransform = transform;
    }

    public void OnFinishedBokkomboLabelFade()
    {
        RefBokkomboLabelObj.SetActive( false );
    }

    /// <summary>
    /// Zero or below hides the whole counter. Any other v becomes the second tiling value, so v =
    /// 0.5 gives tiling (1, 0.5).
    /// </summary>
    public void SetComboGauge( float v )
    {
        if( v <= 0 ) {
            RefPrinevoCounterObj.SetActive( false );
        } else {
            RefComboUVComp.SettingTiling( 1.0f, v );
        }
    }

    public void StartSetCounter( int setCounter )
    {
        if( 0 == setCounter ) {
            RefPrinevoCounterObj.SetActive( false );
            return;
        }
        // Counts of 1000 or more display as 999, so 1500 shows 999, while 999 stays 999.
        setCounter = (1000 <= setCounter) ? 999 : setCounter;
        if ( ! RefPrinevoCounterObj.activeSelf ) {
            RefPrinevoCounterObj.SetActive( true );
        }
        RefComboCounter.SetComboCounter(setCounter);

        // Only 20, 40, 60, 80 and 100 get the max variant. Every other count, including 120, gets
        // the normal one, so each non-zero call spawns exactly one effect.
        switch (setCounter)
        {
		    case 20:
		    case 40:
		    case 60:
		    case 80:
		    case 100:
		        PlaySetCounter(true);
		        break;
		    default:
		        PlaySetCounter(false);
		        break;
		}

        PlayTweens( RefSetCounterTweens );   
    }
    public void StartBokkombo( DRData.EComboShotType type )
    {
        RefBokkomboLabelObj.SetActive(true);
        // The sprite name ends with the numeric value of the rank enum.
        RefBokkomboSprite.spriteName = "Battle_PrinevoNum" + (int)type;
        PlayTweens( RefBokkomboTweens );
    }

    /// <summary>
    /// Each tween is enabled, rewound and played forward, so a call during an animation restarts it
    /// from its beginning.
    /// </summary>
    private void PlayTweens( UITweener[] tweens )
	{
		foreach( UITweener tween in tweens ) {
            tween.enabled = true;
			tween.ResetToBeginning();
			tween.Play( true );
		}
	}

    private void PlaySetCounter(bool maxEffect)
    {           
        // 演出オブジェクトを取得し、座標を設定、アニメーション再生スタート
        DRRecycleEffect effectCtrl =
                DRObjectRecycleManager.Inst.GetComboShotEffect(maxEffect ?
                                             DRObjectRecycleManager.ComboShotEffectID.ChargeMaxEffect : 
                                             DRObjectRecycleManager.ComboShotEffectID.ChargeEffect);

        effectCtrl.Setup( DRTime.Group.PlayerUnit,
                          RefSetCounterParent,
                          _myTransform.position,
                          _myTransform.rotation );
        effectCtrl.MyTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effectCtrl.Play( false );
    }


}
