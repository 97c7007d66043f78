/*
 * Represents one user invite record. Each instance queries user_invites by its id at construction
 * for invite_id and invite_count. It resolves the matching invite data from MiscManager lazily, on
 * first access to Invites. LoadFromDB lists all ids and builds one instance per row, so it runs
 * one extra query per row.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// ユーザー招待クラス
    /// </summary>
    public class DRDataUserInvites : ADRDatabaseInitializedData
    {
        private DRDataInvites _invites;

        public DRDataUserInvites(long id)
            : base(id)
        {
            InitializeFromDB();
        }

        /// <summary>
        /// 該当ＩＤのマスターゲットを返す
        /// </summary>
        public DRDataInvites Invites
        {
            get
            {
                if (_invites == null)
                {
                    // Linking waits until first access. If the lookup yields null, every later
                    // access repeats it.
                    LinkDataReferences();
                }

                return _invites;
            }
        }

        public long InviteID { get; private set; }
        public int InviteCount { get; private set; }

        /// <summary>
        /// Initializes the data from DB.
        /// </summary>
        public override void InitializeFromDB()
        {
            var dbManager = DRDatabaseManager.Instance;

            try
            {
                // Clears the builder so text left from an earlier statement is not prepended.
                this.CommandStatementBuilder.Length = 0;

                this.CommandStatementBuilder.Append("SELECT invite_id, invite_count ");
                this.CommandStatementBuilder.AppendFormat("FROM user_invites " +
                                                        "WHERE id = {0}", ID);
                using (var reader = dbManager.ExecuteQuery(this.CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows == true)
                    {
                        reader.Read();

                        // The index advances in SELECT column order: invite_id at 0, invite_count
                        // at 1. Reordering the columns requires reordering these reads.
                        int idx = 0;

                        this.InviteID = reader.GetInt64(idx++);
                        this.InviteCount = reader.GetInt32(idx++);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Links the data references.
        /// </summary>
        public override void LinkDataReferences()
        {
            _invites = DRDataManager.Instance.MiscManager.GetInvites(this.InviteID);
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Loads from DB.
        /// </summary>
        /// <param name="inviteDict">Invite dict.</param>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataUserInvites> inviteDict)
        {
            var dbManager = DRDatabaseManager.Instance;

            try
            {
                using (var reader = dbManager.ExecuteQuery("SELECT id " +
                                                           "FROM user_invites"))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            var data = new DRDataUserInvites(reader.GetInt64(0));
                            // Entries are keyed by the loaded InviteID, not by the row id passed
                            // to the constructor. A failed per-row query leaves InviteID at 0, and
                            // 0 then becomes the key.
                            inviteDict.Add(data.InviteID, data);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
