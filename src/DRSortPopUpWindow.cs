/*
 * A Unity pop-up that lets the player choose how a list is sorted and filtered, working on a
 * DRSortButtonManager handed to SettingSortWindow. It slides in and out with one TweenPosition and
 * has two tabs: sort-type buttons spawned from a pool, and element and class filter icons. A sort
 * button click writes the manager's NowSortType and calls DRSortUtility.StartSort at once. Filter
 * clicks only flip local "True"/"False" string flags, which are saved through DRSortUtility when
 * the filtering button is pressed. IsWindowTween blocks most input while a slide plays, and
 * SettingSortWindow must run before any handler because every handler reads SortButtonManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRSortPopUpWindow : MonoBehaviour
{
    // フィルター設定のアイコンのデータ
    [System.Serializable]
    public class ElementFilterIconData
    {
        /// <summary>
        /// Pairs an icon with the element it shows. SetSelectElementFilterType finds an entry by
        /// ElementType, but SetElementFilterIcon indexes this list by position, so the list order
        /// must match the saved flag order.
        /// </summary>
        public UISprite IconSprite;
        public DRData.EElement ElementType;
    }

    // フィルター設定のアイコンのデータ
    [System.Serializable]
    public class ClassFilterIconData
    {
        /// <summary>
        /// Same pairing for classes. The same ordering rule applies: SetClassFilterIcon uses
        /// position, while SetSelectClassFilterType searches by ClassType.
        /// </summary>
        public UISprite IconSprite;
        public DRData.EClass ClassType;
    }

    /// <summary>
    /// One tween serves both directions. StartMoveWindow and EndMoveWindow swap its from and to
    /// values and replace its onFinished handler each time.
    /// </summary>
    public TweenPosition WindowTween;           // トゥイーン
    /// <summary>
    /// The slide-in starts from StartPos and the slide-out returns to it. EndPos is where the
    /// window rests while open.
    /// </summary>
    public Vector3 StartPos = new Vector3(0.0f, 800.0f, 0.0f);
    public Vector3 EndPos = new Vector3(0.0f, 140.0f, 0.0f);    // トゥイーン
    /// <summary>
    /// Key into PathologicalGames PoolManager.Pools. Every instance in this pool is despawned each
    /// time the buttons are rebuilt.
    /// </summary>
    public string SortButtonPoolName = string.Empty;
    public Transform RefSortButtonTransform;    // 並び替えボタンのリファレンス
    /// <summary>
    /// Grid origin for the sort buttons. ListWidth is the column step and ListHeight the row step,
    /// so with the defaults the fifth button (row 1, column 1) lands at (-174+83, 60-174) = (-91,
    /// -114).
    /// </summary>
    public Vector3 ListStartPos = new Vector3(-174.0f, 60.0f, 0.0f);
    public float ListHeight = 174.0f;
    public float ListWidth = 83.0f;
    public UISprite SortTabButtonSprite;
    public UISprite FilterTabButtonSprite;
    public GameObject SortTabButtonArrowObj;
    public GameObject FilterTabButtonArrowObj;
    public GameObject SortTabWindow;
    public GameObject FilterTabWindow;
    /// <summary>
    /// The text is rebuilt by SetReverseButtonName whenever the buttons are created or the sort
    /// type or order changes.
    /// </summary>
    public UILabel ReverseButtonLabel;
    public List<ElementFilterIconData> ElementFilterIconDataList = new List<ElementFilterIconData>();
    public List<ClassFilterIconData> ClassFilterIconDataList = new List<ClassFilterIconData>();

    private DRSortButtonManager SortButtonManager;
    private List<GameObject> SortButtonList = new List<GameObject>();   // 並び替えボタンのリスト
    /// <summary>
    /// Filter flags stored as bool strings, indexed by enum value minus one. They are loaded from
    /// DRSortUtility when the filter tab opens, edited in place by the toggle handlers, and
    /// persisted only by OnFilteringButtonClick.
    /// </summary>
    private List<string> ElementFilterFlagList = new List<string>();
    private List<string> ClassFilterFlagList = new List<string>();

    /// <summary>
    /// Layout cursor, used only inside CreateSortButton and reset at its start.
    /// </summary>
    int WidthCount = 0;                         // ボタンをリストに並べる横カウント
    int HeightCount = 0;                        // ボタンをリストに並べる縦カウント
    float NowWidth = 0.0f;                      // 現在の座標
    float NowHeight = 0.0f;                     // 現在の座標

    //フラグ
    bool IsWindowTween = false;                 // TweenFlag
    /// <summary>
    /// Set when a close starts and cleared only in SettingSortWindow, so repeated close requests
    /// during or after the slide-out are ignored.
    /// </summary>
    bool IsCloseWindow = false;

    /// <summary>
    /// Lets the Escape key close the window only once per SettingSortWindow call.
    /// </summary>
    bool IsBackButtonPush = false;

    /******************************
	 * スタート画面に移動してきたら
	 */
    void OnStartScene()
    {
        // Hides the window immediately, with no tween and no sort.
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        // Polled every frame. A back press closes the window the same way as the close button,
        // without an extra sort.
        if (this.IsPushingAndroidBackButton() == true)
        {
            OnCloseSortWindow();
        }
    }

    /************************
	 * ソートウィンドウ設定
	 */
    public void SettingSortWindow( DRSortButtonManager sortButtonManager )
    {
        // Both flags are reset here so a reopened window can close again and react to Escape
        // again.
        this.IsCloseWindow = false;
        this.IsBackButtonPush = false;
        this.SortButtonManager = sortButtonManager;

        // The window always reopens on the sort tab.
        this.SwitchWindow( true );
        // This order matters: ChangeButtonColor indexes SortButtonList, which CreateSortButton
        // fills.
        this.CreateSortButton();
        this.ChangeButtonColor();
    }

    /*****************************
	 * ウィンドウのモーション開始
	 */
    public void StartMoveWindow()
    {
        // ウィンドウ出現モーション
        this.IsWindowTween = true;
        // IsWindowTween stays true until FinishedSlideInMove runs from onFinished, so sort and
        // filter clicks are ignored during the 0.25 second slide.
        this.WindowTween.from = StartPos;
        this.WindowTween.to = EndPos;	// 最終地
        this.WindowTween.duration = 0.25f;	// 所要時間

        // EventDelegate.Set replaces any earlier onFinished handlers, so a close callback left
        // from the previous slide-out will not fire at the end of this slide-in.
        EventDelegate.Set( this.WindowTween.onFinished, this.FinishedSlideInMove );

        this.WindowTween.ResetToBeginning();	// 指定地点にリセット
        this.WindowTween.Play( true );			// 始点へ移動を再生(再生と同時に指定場所に瞬間移動)
    }

    /*****************************
	 * ウィンドウのモーション終了
	 */
    public void EndMoveWindow( bool isEnableCallback = true )
    {
        // Only the first close request per opening proceeds.
        if ( this.IsCloseWindow == true )
        {
            return;
        }

        this.IsCloseWindow = true;

        // Duration is not set here, so the slide-out reuses whatever duration the tween already
        // holds, such as the 0.25 set by StartMoveWindow.
        this.IsWindowTween = true;
        this.WindowTween.from = EndPos;
        this.WindowTween.to = StartPos;	// 最終地

        // When true, the window runs StartSort after hiding. When false, it only hides; the close
        // button and the filtering button use false.
        if ( isEnableCallback == true )
        {
            EventDelegate.Set( this.WindowTween.onFinished, DisableSortWindow );
        }
        else
        {
            EventDelegate.Set( this.WindowTween.onFinished, DisableSortWindowNoSortStart );
        }


        this.WindowTween.ResetToBeginning();	// 指定地点にリセット
        this.WindowTween.Play( true );			// 始点へ移動を再生(再生と同時に指定場所に瞬間移動)
    }

    public void OnSortTabButtonClick()
    {
        // Switching tabs rebuilds nothing; it only swaps sprites and active states.
        SwitchWindow( true );
    }

    public void OnFilterTabButtonClick()
    {
        // Opening the filter tab reloads both flag lists from saved data, so toggles made earlier
        // but not applied are discarded.
        SwitchWindow( false );

        SetElementFilterIcon();
        SetClassFilterIcon();
    }

    public void OnCloseSortWindow()
    {
        // Closes with no sort of its own; any sort has already been applied by the click that
        // chose it.
        this.EndMoveWindow( false );
    }

    public void OnUnitFavoriteSortButtonClick()
    {
        // These handlers are bound by name through UIButtonMessage in SetButtonData, so renaming
        // one breaks its button without a compile error.
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.UnitFavorite );
    }

    public void OnUserFavoriteSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.UserFavorite );
    }

    public void OnObtainingDateSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.ObtainingDate );
    }

    public void OnElementSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.Element );
    }

    public void OnClassSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.Class );
    }

    public void OnLevelSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.Level );
    }

    public void OnHpSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.Hp );
    }

    public void OnRecoverySortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.Recovery );
    }

    public void OnAttackPowerSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.AttackPower );
    }

    public void OnUnitCostSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.UnitCost );
    }

    public void OnRaritySortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.Rarity );
    }

    public void OnFriendRegistrationSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.FriendRegistrationDate );
    }

    public void OnLastLoginSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.LastLoginDate );
    }

    public void OnOrderNumberSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.OrderNumber );
    }

    public void OnSellingPriceSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.SellingPrice );
    }

    public void OnExperienceSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.Experience );
    }

    public void OnUserRankSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.UserRank );
    }

    public void OnEquipmentTypeSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.EquipmentType );
    }

    public void OnSortCorrectionTypeSortButtonClick()
    {
        this.SetSelectSortTypeData( DRSortUtility.SortTypeID.SupportCorrection );
    }

	/***************************
	 * 並び順逆転のボタンが押された
	 */
    public void OnReverseButtonClick()
    {
        // 並び順を切り替え
        switch ( this.SortButtonManager.NowSortOrderType )
        {
            // Ascending becomes Descending with IsListReverse false, and Descending becomes
            // Ascending with IsListReverse true. Any other order value is left unchanged. The
            // following call passes true so the list re-sorts even though the sort type is the
            // same.
            case DRSortUtility.ListOrderTypeID.AscendingOrder:
                this.SortButtonManager.NowSortOrderType = DRSortUtility.ListOrderTypeID.DescendingOrder;
                this.SortButtonManager.IsListReverse = false;
                break;

            case DRSortUtility.ListOrderTypeID.DescendingOrder:
                this.SortButtonManager.NowSortOrderType = DRSortUtility.ListOrderTypeID.AscendingOrder;
                this.SortButtonManager.IsListReverse = true;
                break;
        }

        // ソートデータを設定
        this.SetSelectSortTypeData( this.SortButtonManager.NowSortType, true );
    }

    /***************
	 * 属性フィルター
	 */
    public void OnFireElementButtonClick()
    {
        // Each element button toggles one flag; nothing is saved or sorted until the filtering
        // button is pressed.
        SetSelectElementFilterType( DRData.EElement.Fire );
    }

    public void OnWaterElementButtonClick()
    {
        SetSelectElementFilterType( DRData.EElement.Water );
    }


    public void OnLeafElementButtonClick()
    {
        // The leaf button toggles the Wood element.
        SetSelectElementFilterType( DRData.EElement.Wood );
    }

    public void OnLightElementButtonClick()
    {
        SetSelectElementFilterType( DRData.EElement.Light );
    }

    public void OnDarkElementButtonClick()
    {
        SetSelectElementFilterType( DRData.EElement.Dark );
    }

    public void OnNoneElementButtonClick()
    {
        // None has its own flag slot, one of the six that the reset writes.
        SetSelectElementFilterType( DRData.EElement.None );
    }

    /***********************
	 * クラスフィルターボタン
	 */
    public void OnKnightClassButtonClick()
    {
        // Each class button toggles one class flag, which is also applied only by the filtering
        // button.
        SetSelectClassFilterType( DRData.EClass.Knight );
    }

    public void OnWizardClassButtonClick()
    {
        SetSelectClassFilterType( DRData.EClass.Wizard );
    }

    public void OnSamuraiClassButtonClick()
    {
        SetSelectClassFilterType( DRData.EClass.Samurai );
    }

    public void OnNinjaClassButtonClick()
    {
        SetSelectClassFilterType( DRData.EClass.Ninja );
    }

    public void OnBeastClassButtonClick()
    {
        SetSelectClassFilterType( DRData.EClass.Beast );
    }

    public void OnGolemClassButtonClick()
    {
        SetSelectClassFilterType( DRData.EClass.Golem );
    }

    public void OnDragonClassButtonClick()
    {
        SetSelectClassFilterType( DRData.EClass.Dragon );
    }

    public void OnAngelClassButtonClick()
    {
        SetSelectClassFilterType( DRData.EClass.Angel);
    }

    public void OnDemonClassButtonClick()
    {
        SetSelectClassFilterType( DRData.EClass.Demon );
    }

    public void OnMaterialClassButtonClick()
    {
        // The material button toggles the ReinforcementSacrifice class.
        SetSelectClassFilterType( DRData.EClass.ReinforcementSacrifice );
    }

    public void OnFilteringButtonClick()
    {
        // Ignored while a slide is playing, so flags cannot be saved mid-animation.
        if ( this.IsWindowTween == true )
        {
            return;
        }

        // Saves both lists for this list type and sorts once. It then closes with the no-sort
        // callback, so the list is not sorted a second time.
        DRSortUtility.SaveFilterElementType( this.SortButtonManager.ListType, ElementFilterFlagList );
        DRSortUtility.SaveFilterClassType( this.SortButtonManager.ListType, ClassFilterFlagList );
        DRSortUtility.StartSort();

        this.EndMoveWindow( false );
    }

    public void OnFilterResetButtonClick()
    {
        if ( this.IsWindowTween == true )
        {
            return;
        }

        // The reset writes six element flags and ten class flags, all "False". The icon setters
        // index the icon lists by flag position, so these counts must not exceed the icon list
        // sizes.
        List<string> allElementFilterFlag = new List<string>{
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,

        };

        List<string> allClassFilterFlag = new List<string>
        {
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
            bool.FalseString,
        };

        DRSortUtility.SaveFilterElementType( this.SortButtonManager.ListType, allElementFilterFlag );
        DRSortUtility.SaveFilterClassType( this.SortButtonManager.ListType, allClassFilterFlag );
        // Reading the saved values back also replaces the local flag lists, so later toggles start
        // from the reset state. Unlike filtering, reset sorts but leaves the window open.
        this.SetElementFilterIcon();
        this.SetClassFilterIcon();
        DRSortUtility.StartSort();                                      // ソートをかける
    }

    /**********************************
	 * スライドインのモーションが終了
	 */
    public void FinishedSlideInMove()
    {
        // Unlocks input once the slide-in finishes.
        this.IsWindowTween = false;
    }

    /*************************
	 * ソートボタンを生成する
	 */
    void CreateSortButton()
    {
        // カウンタをリセット
        this.WidthCount = 0;
        this.HeightCount = 0;
        this.NowWidth = this.ListStartPos.x;
        this.NowHeight = this.ListStartPos.y;

        // The pool indexer looks up SortButtonPoolName, which must name an existing pool.
        PathologicalGames.SpawnPool spawnPool = PathologicalGames.PoolManager.Pools[ this.SortButtonPoolName ];

        // ボタンを全部未使用にする
        spawnPool.DespawnAll();

        // ボタン表示リストを初期化
        this.SortButtonList.Clear();

        Transform spawnedTransform;
        // One button is created per entry in the manager's active list, in that list's order.
        for ( int i = 0; i < this.SortButtonManager.SortActiveButtonList.Count; ++i )
        {
            // ボタンを生成
            spawnedTransform = spawnPool.Spawn( this.RefSortButtonTransform );

            // 横に3つ並んだら改行し、座標をリセットする
            if ( this.WidthCount >= 3 )
            {
                // Wraps after three columns. Button index 3 starts row 1 at column 0, back at
                // ListStartPos.x.
                this.WidthCount = 0;
                this.NowWidth = this.ListStartPos.x;
                ++this.HeightCount;
            }

            // セットする
            spawnedTransform.localPosition = new Vector3( this.NowWidth + ( this.ListWidth * this.WidthCount ), this.NowHeight - ( this.ListHeight * this.HeightCount ), 0.0f );

            // データ設定に移行
            SetButtonData( spawnedTransform.gameObject, this.SortButtonManager.SortActiveButtonList[ i ] );

            // ボタンを表示リストに追加する
            this.SortButtonList.Add( spawnedTransform.gameObject );

            // 横カウント上昇
            ++this.WidthCount;
        }

        // HeightCount ends as the number of rows used: four buttons end at 2, and an empty list
        // ends at 1.
        ++this.HeightCount;

        SetReverseButtonName();
    }

    /************************
     * ボタンの色を変更する処理
     */
    void ChangeButtonColor()
    {
        // Loops over the manager's list count but indexes SortButtonList. The two have the same
        // length only while the manager's list is unchanged since CreateSortButton.
        for ( int i = 0; i < this.SortButtonManager.SortActiveButtonList.Count; ++i )
        {
            var sprite = this.SortButtonList[ i ].GetComponentInChildren<UISprite>();
            if ( sprite == null )
            {
                continue;
            }

            if ( this.SortButtonManager.NowSortType == this.SortButtonManager.SortActiveButtonList[ i ] )
            {
                // The button for the current sort type gets the Default04 sprite and every other
                // button gets Default01.
                sprite.spriteName = "Cmn_Button_Default04";
            }
            else
            {
                sprite.spriteName = "Cmn_Button_Default01";
            }
        }
    }

    /************************
	 * 並び替えのボタンに情報を設定する
	 */
    void SetButtonData( GameObject buttonObj, DRSortUtility.SortTypeID sortTypeID )
    {
        // An unmatched sort type leaves functionName empty and the label text as it was.
        string functionName = string.Empty;
        UILabel buttonNameLabel = buttonObj.GetComponentInChildren<UILabel>();

        switch ( sortTypeID )
        {
            // アイテム並び替えボタン系
            case DRSortUtility.SortTypeID.UnitFavorite:                     // お気に入り順
                functionName = "OnUnitFavoriteSortButtonClick";
                // Both favorite sort types share the Sort_Favorite label but call different
                // handlers.
                buttonNameLabel.text = Localization.Get( "Sort_Favorite" );
                break;

            // プレイヤー情報並び替えボタン系
            case DRSortUtility.SortTypeID.UserFavorite:                     // お気に入りユーザー
                functionName = "OnUserFavoriteSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Favorite" );
                break;

            case DRSortUtility.SortTypeID.ObtainingDate:                    // 入手日時順
                functionName = "OnObtainingDateSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Obtaining_Date" );
                break;

            case DRSortUtility.SortTypeID.Element:                          // 属性順
                functionName = "OnElementSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Element" );
                break;

            case DRSortUtility.SortTypeID.Class:                            // クラス順
                functionName = "OnClassSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Class" );
                break;

            case DRSortUtility.SortTypeID.Level:                            // レベル順
                functionName = "OnLevelSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Level" );
                break;

            case DRSortUtility.SortTypeID.Hp:                               // HP順
                functionName = "OnHpSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Hp" );
                break;

            case DRSortUtility.SortTypeID.Recovery:                         // 回復順
                functionName = "OnRecoverySortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Recovery" );
                break;

            case DRSortUtility.SortTypeID.AttackPower:                      // 攻撃力順
                functionName = "OnAttackPowerSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Attack_Power" );
                break;

            case DRSortUtility.SortTypeID.UnitCost:                         // 召喚コスト順
                functionName = "OnUnitCostSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Unit_Cost" );
                break;

            case DRSortUtility.SortTypeID.Rarity:                           // レア度順
                functionName = "OnRaritySortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Rarity" );
                break;

            case DRSortUtility.SortTypeID.FriendRegistrationDate:           // フレンド登録日時順
                functionName = "OnFriendRegistrationSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Friend_Registration" );
                break;

            case DRSortUtility.SortTypeID.LastLoginDate:                    // 最終ログイン日時順
                functionName = "OnLastLoginSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Last_Login" );
                break;

            case DRSortUtility.SortTypeID.OrderNumber:                      // 納品順
                functionName = "OnOrderNumberSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Order_Number" );
                break;

            case DRSortUtility.SortTypeID.SellingPrice:                     // 売却価格順
                functionName = "OnSellingPriceSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Selling_Price" );
                break;

            case DRSortUtility.SortTypeID.Experience:                       // 経験値順
                functionName = "OnExperienceSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Experience" );
                break;

            case DRSortUtility.SortTypeID.UserRank:                         // ユーザーランク順
                functionName = "OnUserRankSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_UserRank" );
                break;

            case DRSortUtility.SortTypeID.EquipmentType:                    // 装備種別順
                functionName = "OnEquipmentTypeSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_EquipmentType" );
                break;

            case DRSortUtility.SortTypeID.SupportCorrection:                // サポート補正順
                functionName = "OnSortCorrectionTypeSortButtonClick";
                buttonNameLabel.text = Localization.Get( "Sort_Support_Correction" );
                break;
        }

        // UIButtonMessage calls the method named functionName on target when the button is
        // clicked, which routes the click back to this window.
        UIButtonMessage buttonMessage = buttonObj.GetComponent<UIButtonMessage>();	// ボタンのエレメント取得
        buttonMessage.target = this.gameObject;	// クリックイベントを受け取るゲームオブジェクト
        buttonMessage.functionName = functionName;	// クリックイベントを受け取ったゲームオブジェクトが実行する関数名
    }

    /*************************
	 * ソートフィルターアイコンの色設定
	 */
    void SetElementFilterIcon()
    {
        // Reloads the saved flags and colors icon i by flag i: white means enabled, gray means
        // disabled. bool.Parse throws on any string that is not "True" or "False",
        // case-insensitive.
        ElementFilterFlagList = DRSortUtility.GetSaveFilterElementType( SortButtonManager.ListType );

        for ( int i = 0; i < ElementFilterFlagList.Count; ++i )
        {
            bool isEnableFilter = bool.Parse( ElementFilterFlagList[ i ] );
            // アイコンの色を選択しているかどうかで変更
            this.ElementFilterIconDataList[ i ].IconSprite.color = isEnableFilter ? Color.white : Color.gray;
        }
    }

    /*************************
	 * クラスフィルターアイコンの色設定
	 */
    void SetClassFilterIcon()
    {
        // Same reload and coloring for classes, again matching flags to icons by position.
        ClassFilterFlagList = DRSortUtility.GetSaveFilterClassType( SortButtonManager.ListType );

        for ( int i = 0; i < ClassFilterFlagList.Count; ++i )
        {
            bool isEnableFilter = bool.Parse( ClassFilterFlagList[ i ] );
            // アイコンの色を選択しているかどうかで変更
            this.ClassFilterIconDataList[ i ].IconSprite.color = isEnableFilter ? Color.white : Color.gray;
        }
    }

    /*************************
	 * 選んだソートタイプを設定
	 */
    void SetSelectSortTypeData( DRSortUtility.SortTypeID sortTypeID, bool isSortOrder = false )
    {
        // Clicks during a slide are dropped.
        if ( this.IsWindowTween == true )
        {
            return;
        }

        // Clicking the current sort type again does nothing. Only the reverse button, which passes
        // isSortOrder true, re-sorts the same type.
        if ( sortTypeID == this.SortButtonManager.NowSortType && isSortOrder == false )
        {
            return;
        }

        // The new type is written to the shared manager before recoloring and sorting, since both
        // read it from there.
        this.SortButtonManager.NowSortType = sortTypeID;

        this.ChangeButtonColor();
        SetReverseButtonName();
        DRSortUtility.StartSort();
    }

    /*************************
	 * 属性フィルターのタイプを設定する
	 */
    void SetSelectElementFilterType( DRData.EElement selectElement )
    {
        if ( this.IsWindowTween == true )
        {
            return;
        }

        // FilterFlagListの要素番号は属性の番号から-1したもの
        int elementFilterIndex = (int)selectElement - 1;
        // The slot is the enum value minus one, so an element whose value is 1 uses slot 0.
        bool isEnableElementFilter = bool.Parse( ElementFilterFlagList[ elementFilterIndex ] );
        isEnableElementFilter = !isEnableElementFilter;

        // The icon is found by type rather than by index. A missing entry only skips the recolor,
        // and the flag is still toggled.
        ElementFilterIconData elementFilterIconData = this.ElementFilterIconDataList.Find( ( data ) => data.ElementType == selectElement );
        if ( elementFilterIconData != null )
        {
            elementFilterIconData.IconSprite.color = isEnableElementFilter ? Color.white : Color.gray;        // アイコンの色を選択しているかどうかで変更
        }

        // Stored back as "True" or "False" through bool.ToString, which bool.Parse accepts on the
        // next read.
        ElementFilterFlagList[ elementFilterIndex ] = isEnableElementFilter.ToString();
    }

    /*************************
	 * クラスフィルターのタイプを設定する
	 */
    void SetSelectClassFilterType( DRData.EClass selectClass )
    {
        if ( this.IsWindowTween == true )
        {
            return;
        }

        // FilterFlagListの要素番号はクラスの番号から-1したもの
        int classFilterIndex = (int)selectClass - 1;
        // The class slot uses the same minus-one mapping as the element slot.
        bool isEnableClassFilter = bool.Parse( ClassFilterFlagList[ classFilterIndex ] );
        isEnableClassFilter = !isEnableClassFilter;

        // アイコンの色を選択しているかどうかで変更
        ClassFilterIconData classFilterIconData = this.ClassFilterIconDataList.Find( ( data ) => data.ClassType == selectClass );
        if ( classFilterIconData != null )
        {
            classFilterIconData.IconSprite.color = isEnableClassFilter ? Color.white : Color.gray;
        }

        // Kept only in memory until OnFilteringButtonClick saves it.
        ClassFilterFlagList[ classFilterIndex ] = isEnableClassFilter.ToString();
    }

    /**********************
	 * 非表示設定にする
	 */
    void DisableSortWindow()
    {
        // Sorts before hiding, then clears the tween lock so the next opening is not blocked.
        DRSortUtility.StartSort();
        this.IsWindowTween = false;
        this.gameObject.SetActive( false );
    }

    void DisableSortWindowNoSortStart()
    {
        // Same as DisableSortWindow but without the sort.
        this.IsWindowTween = false;
        this.gameObject.SetActive( false );
    }

    /***************************
	 * 並び逆転ボタンの名前を設定
	 */
    void SetReverseButtonName()
    {
        string nowOrder = string.Empty;
        string arrowOrder = string.Empty;

        // 現在の逆順設定で
        switch ( this.SortButtonManager.NowSortOrderType )
        {
            // 昇順だったら
            case DRSortUtility.ListOrderTypeID.AscendingOrder:
                // The first value is the current order and the second is the order the button will
                // switch to. Both are passed as format arguments to the
                // Sort_Option_Order_Switch_Button text.
                nowOrder = Localization.Get( "Sort_Option_Ascending_Order" );
                arrowOrder = Localization.Get( "Sort_Option_Descending_Order" ); ;
                break;

            // 降順だったら
            case DRSortUtility.ListOrderTypeID.DescendingOrder:
                nowOrder = Localization.Get( "Sort_Option_Descending_Order" ); ;
                arrowOrder = Localization.Get( "Sort_Option_Ascending_Order" );
                break;
        }

        // If the order type matches neither case, both arguments are empty strings.
        ReverseButtonLabel.text = string.Format( Localization.Get( "Sort_Option_Order_Switch_Button" ), nowOrder, arrowOrder );

    }

    /***************************
	 * タブ切り替え処理
	 * isSort : ソート設定ウィンドウを開く場合true
	 */
    void SwitchWindow( bool isSort )
    {
        // 押せるようにボタンスプライトを変える
        if ( SortTabButtonSprite != null )
        {
            // The selected tab gets the _Select sprite. Each piece is null-checked, so a window
            // without tabs still works.
            SortTabButtonSprite.spriteName = isSort ? "Shop_LimitButton_Select" : "Shop_LimitButton";
        }

        if ( FilterTabButtonSprite != null )
        {
            FilterTabButtonSprite.spriteName = isSort ? "Shop_LimitButton" : "Shop_LimitButton_Select";
        }

        // ボタン上部の罫線のアクティブを現在の状態と合わせる
        if ( SortTabButtonArrowObj != null )
        {
            // The marker and content for the active tab are shown, and those for the other tab are
            // hidden.
            SortTabButtonArrowObj.SetActive( isSort );
        }

        if ( FilterTabButtonArrowObj != null )
        {
            FilterTabButtonArrowObj.SetActive( !isSort );
        }

        // ソート・フィルター設定アクティブを変える
        if ( SortTabWindow != null )
        {
            SortTabWindow.SetActive( isSort );
        }

        if ( FilterTabWindow != null )
        {
            FilterTabWindow.SetActive( !isSort );
        }
    }

    /// <summary>
    /// Treats an Escape key release as the Android back key. It returns true only for the first
    /// release after SettingSortWindow.
    /// </summary>
    protected bool IsPushingAndroidBackButton()
    {
        // Escキー = Android端末のバックキーが押されていないなら
        if ( Input.GetKeyUp( KeyCode.Escape ) == false )
        {
            return false;
        }

        if ( this.IsBackButtonPush == true )
        {
            return false;
        }

        // Latching here stops later presses during the slide-out from closing again.
        this.IsBackButtonPush = true;
        return true;
    }
}
