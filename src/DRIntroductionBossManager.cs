/*
 * Handles the Skip and Next buttons of an introduction battle. While enabled, it points both
 * buttons' messages at itself and restores their earlier targets on disable. The button handlers
 * set flags that IsFinished and IsNext report once, clearing them on read.
 */
using UnityEngine;


/// <summary>
/// 紹介のバトル中のボスのUIコントローラです
/// </summary>
public class DRIntroductionBossManager : MonoBehaviour 
{
	# region インスペクタで設定するパラメータたち.

	[SerializeField] protected UILabel RefSkipButtonLabel;
	[SerializeField] protected UILabel RefNextButtonLabel;
	[SerializeField] protected UIButtonMessage RefButtonSkipMessage;
	[SerializeField] protected UIButtonMessage RefButtonNextMessage;

	# endregion

	private bool IsIntroductionFinished = false;
	private bool IsIntroductionNext = false;

	private GameObject PrevSkipTarget = null;	
	private GameObject PrevNextObjTarget = null;

	private DRIntroductionBossManager()
	{
	}
	
	void Start()
	{
		// テキスト設定をする
		RefSkipButtonLabel.text = Localization.Get( "Battle_Introduction_Skip" );
		RefNextButtonLabel.text = Localization.Get( "Battle_Introduction_Next" );
	} // Start()

	void OnEnable()
	{
		SetActiveSkipLabel( true );
		// The old target must be saved before it is overwritten, or OnDisable could not restore
		// it.
		PrevSkipTarget = RefButtonSkipMessage.target;
		RefButtonSkipMessage.target = gameObject;

		PrevNextObjTarget = RefButtonNextMessage.target;
		RefButtonNextMessage.target = gameObject;
	} // OnEnable()

	void OnDisable()
	{
		SetActiveSkipLabel( false );
		RefButtonSkipMessage.target = PrevSkipTarget;
		RefButtonNextMessage.target = PrevNextObjTarget;
	} // OnDisable()

	void Update() 
	{
		 
	} // Update()

	/// <summary>紹介スキップボタンが押されたら</summary>
	protected void OnIntroductionSkip()
	{
		// Skipping also hides the bars at once, while Next leaves them shown.
		IsIntroductionFinished = true;
		SetActiveSkipLabel( false );
	} // OnIntroductionSkip()

	/// <summary>紹介の次へボタンが押されたら</summary>
	protected void OnIntroductionNext()
	{
		IsIntroductionNext = true;
	} // OnIntroductionNext()

	/// <summary>紹介スキップラベル(黒帯)の表示非表示を切り替える</summary>
	public void SetActiveSkipLabel( bool IsActive )
	{
		// Toggles the labels' parent objects, which shows or hides the whole bar with its button.
		RefSkipButtonLabel.transform.parent.gameObject.SetActive( IsActive );
		RefNextButtonLabel.transform.parent.gameObject.SetActive( IsActive );
	} // SetActiveSkipLabel()

	/// <summary>紹介が終了されているかのフラグ取得</summary>
	public bool IsFinished{ get{ bool val = IsIntroductionFinished; IsIntroductionFinished = false; return val; } }
	
	/// <summary>
	/// As with IsFinished, reading this consumes the press, so only one caller should poll it each
	/// frame.
	/// </summary>
	public bool IsNext{ get{ bool val = IsIntroductionNext; IsIntroductionNext = false; return val; } }
} // DRIntroductionBossManager
