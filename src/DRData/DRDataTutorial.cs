/*
 * Holds the player's tutorial progress and reconciles the user_tutorials database value with a
 * copy kept in DRPlayerPrefs under "TutorialProgress". Loading takes two steps: a constructor or
 * LoadFromDB fills only the raw integer _tutorialProgress, and InitializeFromNonThreadSafe must
 * run afterwards to set TutorialProgress. While the tutorial is unfinished, that step keeps the
 * larger of the database and prefs values. The current progress is then turned into quest and
 * quest-root IDs by building decimal strings and parsing them.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// チュートリアルクラス
    /// </summary>
    public class DRDataTutorial : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Raw progress read from the database. It is 0 when no row was found or the read failed,
        /// and InitializeFromNonThreadSafe alone copies it into TutorialProgress.
        /// </summary>
        private int _tutorialProgress;

		public DRDataTutorial(long id, int progress) : base(id)
        {
            _tutorialProgress = progress;
        }

        public DRDataTutorial(long id)
            : base(id)
        {
            // Queries the row for this id at once. TutorialProgress keeps its default until
            // InitializeFromNonThreadSafe is called.
            InitializeFromDB();
        }

        /// <summary>
        /// チュートリアルを終了したかどうか
        /// </summary>
        public bool IsFinishedTutorial
        {
            get
            {
                // Compares as integers, so any value at or past Finished counts as finished.
                return (int)ETutorialProgress.Finished <= (int)this.TutorialProgress;
            }
        }

        /// <summary>
        /// チュートリアルの進行状況
        /// </summary>
        public ETutorialProgress TutorialProgress { get; private set; }

        /// <summary>
        /// SQLデータベースから初期化 (スレッドセーフ)
        /// </summary>
        public override void InitializeFromDB()
        {
            var dbManager = DRDatabaseManager.Instance;
            // Reset first, so a missing row or a swallowed exception leaves 0, which
            // InitializeFromNonThreadSafe treats as not started.
            _tutorialProgress = 0;

            try
            {
                this.CommandStatementBuilder.Length = 0;
                this.CommandStatementBuilder.Append("SELECT progress");
                this.CommandStatementBuilder.Append(" FROM user_tutorials WHERE id = ");
                this.CommandStatementBuilder.Append(this.ID);

                using (var reader = dbManager.ExecuteQuery(this.CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();

                        _tutorialProgress = reader.GetInt32(0);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override void InitializeFromNonThreadSafe()
        {
            // Three cases. A value of 0 writes 0 to prefs and starts at Progress00. A value below
            // Finished is merged with prefs. Anything else deletes the prefs key and marks the
            // tutorial finished.
            if (_tutorialProgress == 0)
            {
                DRPlayerPrefs.SetInt("TutorialProgress", _tutorialProgress);
                this.TutorialProgress = ETutorialProgress.Progress00;
            }
            else if (_tutorialProgress < (int)ETutorialProgress.Finished)
            {
                int progress = 0;
                if (DRPlayerPrefs.HasKey("TutorialProgress") == false)
                {
                    DRPlayerPrefs.SetInt("TutorialProgress", _tutorialProgress);
                    progress = _tutorialProgress;
                }
                else
                {
                    progress = DRPlayerPrefs.GetInt("TutorialProgress");
                }

                // Keeps the further of the two values so local progress ahead of the database is
                // not lost. For example, database 2 and prefs 3 give 3, which is then written to
                // both prefs and _tutorialProgress.
                this.TutorialProgress = (ETutorialProgress)((_tutorialProgress < progress) ? progress : _tutorialProgress);
                DRPlayerPrefs.SetInt("TutorialProgress", (int)this.TutorialProgress);
                _tutorialProgress = (int)this.TutorialProgress;
            }
            else
            {
                if (DRPlayerPrefs.HasKey("TutorialProgress"))
                {
                    DRPlayerPrefs.DeleteKey("TutorialProgress");
                }
                this.TutorialProgress = ETutorialProgress.Finished;
            }
        }

        /// <summary>
        /// サーバーのデータと比較した進行度をPlayerPrefsに保存する
        /// </summary>
        public void WritePlayerPrefsTutorialProgress(ETutorialProgress progress)
        {
            // Updates the property and prefs but leaves _tutorialProgress unchanged.
            this.TutorialProgress = progress;
            DRPlayerPrefs.SetInt("TutorialProgress", (int)this.TutorialProgress);
        }

        /// <summary>
        /// チュートリアルを完了した時の処理
        /// </summary>
        public void SetFinishedTutorialProgress()
        {
            if (DRPlayerPrefs.HasKey("TutorialProgress"))
            {
                DRPlayerPrefs.DeleteKey("TutorialProgress");
            }
            this.TutorialProgress = ETutorialProgress.Finished;
            _tutorialProgress = (int)ETutorialProgress.Finished;
        }

        /// <summary>
        /// チュートリアルの現在進行度のクエストIDを返す
        /// </summary>
        public long CurrentTutorialQuestId
        {
            get
            {
                // 型を統一させたいので文字列操作してみる

                string progressString;
                if (this.TutorialProgress == ETutorialProgress.Progress00)
                {
                    progressString = "900101";
                }
                // チュートリアル後半部分
                else if (this.TutorialProgress == ETutorialProgress.Progress04)
                {
                    // With a secret type of 3 this yields "100103", which parses to 100103.
                    string progressHead = "10010";
                    // Depends on DRDataManager.Instance.UserManager.Player being available when
                    // this getter runs.
                    int secretType = DRDataManager.Instance.UserManager.Player.SecretType;
                    progressString = progressHead + secretType.ToString();
                }
                else
                {
                    string progressHead = "900";
                    string progressFoot = "01";
                    // For an enum value of 2 this gives "900" + "2" + "01", parsed as 900201. A
                    // two-digit value such as 12 gives 9001201.
                    progressString = progressHead + ((int)this.TutorialProgress).ToString() + progressFoot;
                }

                return long.Parse(progressString);
            }
        }


        /// <summary>
        /// チュートリアルの現在進行度のクエストルートIDを返す
        /// チュートリアルはルートIDのクエストを連続して表示するので、現在表示中のクエストを特定できない。
        /// そのためチュートリアル専用の関数を作成した。
        /// </summary>
        public long CurrentTutorialQuestRootId
        {
            get
            {
                string parent;
                if (this.TutorialProgress == ETutorialProgress.Progress04)
                {
                    parent = "06";
                }
                else
                {
                    parent = "01";
                }

                // Appends two digits to the decimal quest id. For example, 900101 becomes
                // 90010101, and at Progress04 the id 100103 becomes 10010306.
                string progressString = this.CurrentTutorialQuestId + parent;
                return long.Parse(progressString);
            }
        }

        /// <summary>
        /// SQLデータベースから初期化
        /// </summary>
        public static DRDataTutorial LoadFromDB()
        {
            var dbManager = DRDatabaseManager.Instance;
            // Stays null when the table is empty or the query throws, so callers get null rather
            // than an exception.
            DRDataTutorial tutorial = null;

            try
            {
                using (var reader = dbManager.ExecuteQuery("SELECT id " +
                                                          ", progress " +
                                                          "FROM user_tutorials"))
                {
                    if (reader.HasRows)
                    {
                        // Only the first row is read; any further rows in user_tutorials are
                        // ignored.
                        reader.Read();

                        var id = reader.GetInt64(0);
                        var progress = reader.GetInt32(1);

                        tutorial = new DRDataTutorial(id, progress);
                    }
                }
            }
            catch (Exception)
            {
            }

            return tutorial;
        }
    }
}
