/*
 * Owns one instance of each data sub-manager and drives them through their loading phases in a
 * fixed order: database reads, non-thread-safe resources, cross-linking of references, then
 * post-initialization. Initialize runs all four phases synchronously, while InitializeThreaded is
 * a coroutine that hands the database and linking phases to DRMultiThreadUtility and waits for
 * each before continuing. Progress is counted only in the database and linking phases and reported
 * through OnUpdateProgress. The parameter manager and the tutorial path are set up by their own
 * methods, outside the shared sub-manager list.
 */
namespace DRData
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Debug = UnityEngine.Debug;

    /// <summary>
    /// DRDataManager is the centralized container and initializer of all game data.
    /// Reference to DRManager is returned by singleton access.
    /// </summary>
    public class DRDataManager
    {
        /// <summary>
        /// Filled by ManagersCreate; its order, not the order in which managers are created, sets
        /// the order each phase visits them.
        /// </summary>
        private List<IDRDatabaseInitializedManager> _dataSubManagerList;

        /// <summary>
        /// Created by the static initializer, so Instance is usable before any initialize call,
        /// though every manager property stays null until created.
        /// </summary>
        private static DRDataManager _instance = new DRDataManager();

        public static DRDataManager Instance { get { return _instance; } }
        public static bool PreloadData = false;

        /// <summary>
        /// Managers that store all data, each for a specific type of data (unit, skill, etc)
        /// </summary>
        public DRDataUnitManager UnitManager { get; private set; }
        public DRDataSkillManager SkillManager { get; private set; }
        public DRDataUserManager UserManager { get; private set; }
        public DRDataQuestManager QuestManager { get; private set; }
        public DRDataTableManager TableManager { get; private set; }
        public DRDataWeaponManager WeaponManager { get; private set; }
        public DRDataParameterManager ParameterManager { get; private set; }
        public DRDataEconomyManager EconomyManager { get; private set; }
        public DRDataMiscManager MiscManager { get; private set; }
        public DRDataEquipmentManager EquipmentManager { get; private set; }
        public DRDataTalkManager TalkManager { get; private set; }
        public DRDataBattleItemManager BattleItemManager { get; private set; }
        
        
        public int InitializationNumSteps { get; private set; }
        public int InitializationCurStep { get; private set; }

        public delegate void UpdateProgress(float progress);
        public UpdateProgress OnUpdateProgress;

        /// <summary>
        /// Only the misc manager is built here, and only when communication is enabled; a later
        /// Initialize or InitializeThreaded replaces it with a new instance.
        /// </summary>
        public void PreInitialize()
        {
            if(SysGame.CommunicationEnabled)
            {
                this.MiscManager = new DRDataMiscManager();

                this.MiscManager.PreInitializeFromDB();
                this.MiscManager.PreInitializeFromNonThreadSafe();
                this.MiscManager.PreLinkDataReferences();
                this.MiscManager.PrePostInitialization();
            }
        }

        public void Initialize()
        {
            ManagersCreate();

            // Two counted steps per manager: one after its database read and one after its
            // linking. With 11 managers that is 22 steps, so progress reaches 0.5 once every
            // database read is done.
            InitializationNumSteps = _dataSubManagerList.Count * 2;
            InitializationCurStep = 0;

            // Each phase finishes for every manager before the next starts, so linking runs only
            // once all database data is loaded.
            ManagersInitializeFromDB();
            ManagersInitializeFromNonThreadSafe();
            ManagersLinkDataReferences();
            ManagersPostInitialization();
        }

        public delegate void OnInitializeFinished();

        public IEnumerator InitializeThreaded(OnInitializeFinished callback)
        {
            // Yields once so the caller's frame continues before the managers are created.
            yield return null;
            
            ManagersCreate();

            InitializationNumSteps = _dataSubManagerList.Count * 2;
            InitializationCurStep = 0;

            DRDataDebug.LogToBuffer = true;

            // Shared with the delegates below; the coroutine polls it once per frame until the
            // handed-off phase sets it.
            bool threadFinished = false;

            DRMultiThreadUtility.AddAction(delegate
                {
                    ManagersInitializeFromDB();
                    threadFinished = true;
                }, false);

            while(threadFinished == false)
                yield return null;

            // Runs in the coroutine itself, between the two handed-off phases.
            ManagersInitializeFromNonThreadSafe();

            DRDataDebug.LogToBuffer = true;

            // Reset so the second wait does not pass at once on the first phase's flag.
            threadFinished = false;

            DRMultiThreadUtility.AddAction(delegate 
                { 
                    ManagersLinkDataReferences(); 
                    threadFinished = true;
                }, false);

            while(threadFinished == false)
                yield return null;

            ManagersPostInitialization();

            // The callback runs only after post-initialization has finished for every manager.
            if(callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// The parameter manager is not in the sub-manager list, so it gets all four phases here,
        /// in the same order, and adds no progress steps.
        /// </summary>
        public void InitializeParameterManager()
        {
            // Parameter for battle calculation
            ParameterManager = new DRDataParameterManager();
            ParameterManager.InitializeFromDB();
            ParameterManager.InitializeFromNonThreadSafe();

            ParameterManager.LinkDataReferences();

            ParameterManager.PostInitialization();
        }

        private void ManagersCreate()
        {
            UserManager = new DRDataUserManager();
            WeaponManager = new DRDataWeaponManager();
            UnitManager = new DRDataUnitManager();
            SkillManager = new DRDataSkillManager();
            QuestManager = new DRDataQuestManager();
            TableManager = new DRDataTableManager();
            EconomyManager = new DRDataEconomyManager();
            MiscManager = new DRDataMiscManager();
            EquipmentManager = new DRDataEquipmentManager();
            TalkManager = new DRDataTalkManager();
            BattleItemManager = new DRDataBattleItemManager();

            _dataSubManagerList = new List<IDRDatabaseInitializedManager>();
            _dataSubManagerList.Add(EquipmentManager);
            _dataSubManagerList.Add(UserManager);
            _dataSubManagerList.Add(WeaponManager);
            _dataSubManagerList.Add(UnitManager);
            _dataSubManagerList.Add(SkillManager);
            _dataSubManagerList.Add(QuestManager);
            _dataSubManagerList.Add(TableManager);
            _dataSubManagerList.Add(EconomyManager);
            _dataSubManagerList.Add(MiscManager);
            _dataSubManagerList.Add(TalkManager);
            _dataSubManagerList.Add(BattleItemManager);
        }

        private void ManagersInitializeFromDB()
        {
            for(int i = 0; i < _dataSubManagerList.Count; i++)
            {
                _dataSubManagerList[i].InitializeFromDB();

                InitializationCurStep++;
                if(OnUpdateProgress != null)
                {
                    // Cast to float so the division yields a fraction between 0 and 1 rather than
                    // an integer. In InitializeThreaded this callback fires from inside the
                    // delegate given to DRMultiThreadUtility.
                    OnUpdateProgress((float)InitializationCurStep / InitializationNumSteps);
                }
            }
        }

        private void ManagersInitializeFromNonThreadSafe()
        {
            for(int i = 0; i < _dataSubManagerList.Count; i++)
            {
                // This phase and post-initialization add no progress steps.
                _dataSubManagerList[i].InitializeFromNonThreadSafe();
            }
        }

        private void ManagersLinkDataReferences()
        {
            for(int i = 0; i < _dataSubManagerList.Count; i++)
            {
                _dataSubManagerList[i].LinkDataReferences();

                InitializationCurStep++;
                if(OnUpdateProgress != null)
                {
                    OnUpdateProgress((float)InitializationCurStep / InitializationNumSteps);
                }
            }
        }

        private void ManagersPostInitialization()
        {
            for(int i = 0; i < _dataSubManagerList.Count; i++)
            {
                _dataSubManagerList[i].PostInitialization();
            }
        }

        /// <summary>
        /// Register parameters required for battle by tutorial.
        /// </summary>
        public void TutorialInitialize()
        {
            // from DB
            this.UserManager.TutorialInitializeFromDB();
            // These managers must already exist from ManagersCreate, or for the misc manager from
            // PreInitialize, or these calls hit null references. Only five managers take part, and
            // only the misc manager has a non-thread-safe step.
            this.UnitManager.TutorialInitializeFromDB();
            this.QuestManager.TutorialInitializeFromDB();
            this.EconomyManager.TutorialInitializeFromDB();
            this.MiscManager.TutorialInitializeFromDB();

            // from non-thread-safe resource
            this.MiscManager.TutorialInitializeFromNonThreadSafe();
            
            // Link between data
            
            this.UserManager.TutorialLinkDataReferences();
            // Linking follows every tutorial database read, mirroring the order of the full
            // initialization.
            this.UnitManager.TutorialLinkDataReferences();
            this.QuestManager.TutorialLinkDataReferences();
            this.EconomyManager.TutorialLinkDataReferences();
            this.MiscManager.TutorialLinkDataReferences();
        }
    }
}
