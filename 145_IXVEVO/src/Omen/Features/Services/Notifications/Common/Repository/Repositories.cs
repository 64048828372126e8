/*
 * Stores app notifications, notification templates and app launch times in database tables. Each
 * repository builds its table definition, creates the tables when it is constructed, and then runs
 * SQL text built from string pieces through the base repository's query helpers. Text values from
 * callers pass through EscapeSqlValue before they are placed in single-quoted literals. The
 * notification repository also upgrades its table schema step by step from a stored version
 * number, under a system-wide named mutex, and publishes an event once the last upgrade step has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Tables;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using System.Text;
using IXVEVO.Omen.Features.Services.Notifications.Common.Event;
using static IXVEVO.Omen.Core.Common.Events.Mediator;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository
{
    /// <summary>
    /// Holds notification rows and answers filtered queries over them. Most reads treat
    /// ExpiryTimeStamp as Unix seconds and keep a row only while the current time is below it, and
    /// some reads also accept zero as "never expires". It also owns the schema upgrade chain for
    /// the notification table.
    /// </summary>
    public class NotificationsRepository : DatabaseRepository<Notification>, INotificationRepository
    {
        /// <summary>
        /// Notification table definition; every query here takes its table name from this property,
        /// and RetryAdding recreates the table from it.
        /// </summary>
        public ITable Table { get; }

        // Set it as public - To be accessed by unit test
        public NotificationsRepository(bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            // The table must exist before the schema check below, because the upgrade steps add
            // columns to it.
            Table = new NotificationTable();
            CreateTables(new List<ITable> { Table });

            // The mutex is requested with initial ownership, and createdNew is true only when this
            // call created the named mutex. If another holder already has it open, this instance
            // skips the schema upgrade.
            Mutex mutexNotifRepo = new Mutex(true, NotificationConstants.NOTIFICATION_REPOSITORY_MUTEX_GUID, out bool createdNew);
            try
            {
                if (createdNew)
                {
                    UpdateDatabaseSchema();
                }
            }
            finally
            {
                // The handle is disposed whether or not the upgrade throws.
                mutexNotifRepo?.Dispose();
            }
        }

        /// <summary>
        /// Production path: test mode is off.
        /// </summary>
        public NotificationsRepository(bool readOnly) : this(readOnly, false)
        {
        }

        /// <summary>
        /// Default instance is writable and not in test mode.
        /// </summary>
        public NotificationsRepository() : this(false)
        {
        }

        /// <summary>
        /// Escapes single quotes so the value can be placed inside a quoted SQL literal
        /// </summary>
        internal static string EscapeSqlValue(string value)
        {
            // Doubling each quote keeps it inside the literal, so O'Neil becomes O''Neil. Null
            // stays null, and string concatenation then adds nothing in its place.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Returns rows whose State has every bit of the given flags set. For flags with value 5
        /// the condition is (State &amp; 5) == 5, so a row with State 7 matches and a row with
        /// State 4 does not.
        /// </summary>
        public List<Notification> GetNotificationsByStateFlags(NotificationSF state)
        {
            Int32 intVal = Convert.ToInt32(state);
            string condition = string.Format("({0} & {1}) == {2}", "State", intVal, intVal);
            var retval = this.Where(condition).Select(Table);
            return retval;
        }

        /// <summary>
        /// Sets the bit flag of the given notification state on the state column.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool SetNotificationStateFlags(string id, NotificationSF state)
        {
            Int32 intVal = Convert.ToInt32(state);
            // ORs the flag bits into the existing column value, so bits that are already set are
            // kept. State 2 with flags 4 becomes 6, and setting the same flags again leaves the
            // value unchanged.
            string set = string.Format("{0} = ({1} | {2})", "State", "State", intVal);
            // Only the row with the given ID is updated. The result is whatever the base Update
            // reports.
            return this.Where("ID", id).Set(set).Update(Table);
        }

        /// <summary>
        /// Add list of Notifications to Repository
        /// </summary>
        /// <param name="notificationList">list of Notifications</param>
        public virtual bool Add(List<Notification> notificationList)
        {
            // The insert result is logged before the fallback, so a failed first attempt shows up
            // in the log.
            var response = InsertValues(Table.Name, notificationList);
            this.LogInfo(string.Format("InsertValues Resp: {0}", response));

            if (!response)
            {
                // On failure the table is dropped and recreated before the second insert, so every
                // notification stored earlier is lost and only this list remains.
                response = RetryAdding(notificationList);
            }

            return response;
        }

        /// <summary>
        /// Get all in app notifications
        /// </summary>
        /// <returns>notificaiton list</returns>
        public virtual List<Notification> GetInAppNotifications(string sortMethod = "DESC")
        {
            // Any value other than ASC in any casing, including null, becomes DESC, so only those
            // two keywords ever reach the ORDER BY clause.
            sortMethod = string.Equals(sortMethod, "ASC", StringComparison.OrdinalIgnoreCase) ? "ASC" : "DESC";
            var insideClauseQuery = new StringBuilder();
            // Keeps rows that never expire (ExpiryTimeStamp 0) or whose expiry is still ahead of
            // the current Unix second.
            insideClauseQuery.Append(string.Format("SELECT * from {0} WHERE ({1} = 0 OR {2} < {3}) AND ", Table.Name, "ExpiryTimeStamp", new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds(), "ExpiryTimeStamp"));

            // Excludes toast rows and keeps only rows whose NotificationAction is 0, newest first
            // by ActiveFromTimestamp unless ASC was asked for.
            var query = insideClauseQuery.Append(string.Format("{0} != '{1}' AND {2} = '{3}' ORDER BY {4} {5}",
                        "NotificationType", "TOAST", "NotificationAction", 0,
                        "ActiveFromTimestamp", sortMethod)).ToString();

            return GetValue(Table, query);
        }

        /// <summary>
        /// Check whether the notification table holds no welcome entry
        /// </summary>
        /// <returns>true if no welcome entry is present</returns>
        public virtual bool IsWelcomeNotificationAbsent()
        {
            // This query yields a value only from a welcome row, so with no welcome row it gives a
            // null or empty string and therefore true; other rows do not count.
            var query = "SELECT 1 from " + Table.Name + " WHERE Category == 'WELCOME' LIMIT 1";
            var isWelcomeNotificationAbsent = string.IsNullOrEmpty(Convert.ToString(ExecuteScaler(query)));
            return isWelcomeNotificationAbsent;
        }

        /// <summary>
        /// Get App Missed toast notifications
        /// </summary>
        /// <returns>list of notifications</returns>
        public virtual List<Notification> GetReshowToastNotifications()
        {
            // Selects reshow candidates among non-in-app rows. It leaves out the welcome,
            // event-based and gallery categories and needs NotificationAction 0, an expiry
            // strictly in the future, a ReshowCount above NotificationConstants.ZERO and
            // MainCategory 0. Unlike GetInAppNotifications, a row with ExpiryTimeStamp 0 does not
            // pass the expiry test here.
            string query = "SELECT * from " + Table.Name + " WHERE NotificationType != 'IN_APP' "
                + String.Format("AND {0} != '{1}'", "Category", NotificationCategory.WELCOME)
                + String.Format("AND {0} != '{1}'", "Category", NotificationCategory.EVENT_BASED)
                + String.Format("AND {0} != '{1}'", "Category", NotificationCategory.GALLERY)
                + String.Format("AND {0} = '{1}'", "NotificationAction", 0)
                + String.Format("AND {0} < {1} ", new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds(), "ExpiryTimeStamp")
                + String.Format("AND {0} > {1} ", "ReshowCount", NotificationConstants.ZERO)
                + String.Format("AND {0} = {1}", "MainCategory", 0);
            var data = GetValue(Table, query);
            return data;
        }


        /// <summary>
        /// Delete all Notifications from Repository
        /// </summary>
        public virtual bool DeleteAll()
        {
            // Removes every row, toast rows included.
            return ExecuteNonResultQuery("DELETE from " + Table.Name);
        }

        /// <summary>
        /// Delete non toast Notifications from Repository
        /// </summary>
        public virtual bool Delete()
        {
            // Keeps only toast rows; every other notification type is removed.
            return ExecuteNonResultQuery("DELETE from " + Table.Name + " WHERE NotificationType != 'TOAST'");
        }
        /// <summary>
        /// Delete all delete notification by id
        /// </summary>
        public virtual bool DeleteByIds(List<string> notificationId)
        {
            // The list holds IDs, and the base DeleteItems does the removal.
            return DeleteItems(Table.Name, notificationId);
        }
        /// <summary>
        /// Delete expired toast notifications (ExpiryTimeStamp > 0) from Repository
        /// </summary>
        public virtual bool DeleteExpiredToastNotifications()
        {
            // Removes non-in-app rows whose expiry lies more than KEEP_EXPIRED_NOTIFICATION_DAYS
            // days in the past. The cutoff is now minus that many days in Unix seconds, and rows
            // with ExpiryTimeStamp 0 are kept because they never expire.
            return ExecuteNonResultQuery(String.Format("DELETE from {0} WHERE {1} != '{2}' AND {3} > {4} AND {5} > 0",
                Table.Name,
                "NotificationType",
                "IN_APP",
                new DateTimeOffset(DateTime.UtcNow.AddDays(-NotificationConstants.KEEP_EXPIRED_NOTIFICATION_DAYS)).ToUnixTimeSeconds(),
                "ExpiryTimeStamp",
                "ExpiryTimeStamp"));
        }

        /// <summary>
        /// Delete all user specific notifications (UserId != null) from Repository
        /// </summary>
        public virtual bool DeleteUserSpecificNotifications()
        {
            // Trim drops leading and trailing spaces, so a UserId made only of spaces counts as
            // empty and the row stays.
            return ExecuteNonResultQuery("DELETE from " + Table.Name + " WHERE UserId is not null and Trim(UserId) != '' ");
        }

        /// <summary>
        /// Get Notification By Id
        /// </summary>
        /// <returns>Notification</returns>
        public virtual Notification GetById(string notificationId)
        {
            Notification notification = null;
            // The ID is escaped before it is placed in the literal. If several rows share the ID,
            // the first one returned wins.
            var data = GetValue(Table, "SELECT * from " + Table.Name + " WHERE ID = '" + EscapeSqlValue(notificationId) + "'");
            if (data.Count > 0)
            {
                notification = data[0];
            }
            return notification;
        }

        /// <summary>
        /// get latest notification by subcategory
        /// </summary>
        /// <returns></returns>
        public virtual Notification GetLatestNotificationBySubCategory(string notificationSubCategory, string category)
        {
            Notification data = null;
            // Matches the sub-category and category exactly and excludes toast rows. It also needs
            // an expiry strictly in the future and ShownState 0, so rows already marked as shown
            // are skipped. The first returned row is used, or null when nothing matches.
            var query = string.Concat(new string[] { "SELECT * from ", Table.Name, " WHERE SubCategory = '", EscapeSqlValue(notificationSubCategory), "' AND Category = '", EscapeSqlValue(category), "' AND NotificationType != '", NotificationConstants.TOAST, "' ",
                String.Format("AND {0} < {1} ", new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds(), "ExpiryTimeStamp"),
                String.Format("AND ({0} == {1})", "ShownState", 0)});
            var notifications = GetValue(Table, query);
            if (notifications.Count > 0)
            {
                data = notifications[0];
            }
            return data;
        }

        /// <summary>
        /// Get Notification By Field
        /// </summary>
        /// <returns>Notification list</returns>
        public virtual List<Notification> GetDistinctFieldName(string fieldName)
        {
            // fieldName is placed into the SQL unescaped, so callers must pass a column name of
            // the notification table.
            return GetValue(Table, "SELECT DISTINCT " + fieldName + " from " + Table.Name);
        }

        /// <summary>
        /// Update notification state
        /// </summary>
        /// <returns>is updated or not</returns>
        public virtual bool Update(string notificationId, int isRead = 2)
        {
            // Writes isRead into ShownState, 2 when no value is given. The ID goes in double
            // quotes with any double quote doubled, not through EscapeSqlValue.
            return ExecuteNonResultQuery(String.Format("Update {0} SET {1}='{2}'  WHERE {3} = \"{4}\"", Table.Name, "ShownState", isRead, "ID", notificationId?.Replace("\"", "\"\"")));
        }

        /// <summary>
        /// Get active notification in below situation
        /// 1. Expiry Timestamp is valied
        /// 2. Notification State is 0
        /// </summary>
        /// <returns>Notification list</returns>
        public virtual List<Models.Notification> GetActiveNotification(string category, string subCategory)
        {
            // Non-in-app rows for one category and sub-category whose expiry is in the future and
            // whose State is 0, meaning none of the NotificationSF flag bits are set.
            string query = "SELECT * from " + Table.Name
                                        + " WHERE NotificationType != 'IN_APP' AND Category = '" + EscapeSqlValue(category)
                                        + "' AND SubCategory = '" + EscapeSqlValue(subCategory) + "' "
                                + String.Format("AND {0} < {1} ", new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds(), "ExpiryTimeStamp")
                                + String.Format("AND ({0} = {1})", "State", 0);

            var data = GetValue(Table, query);
            return data;
        }

        /// <summary>
        /// Get force reshow in below situation
        /// 1. Expiry Timestamp is valied
        /// 2. Notification force reshow is true
        /// 3. Notification DontAskAgain is false
        /// </summary>
        /// <returns>Notification list</returns>
        public virtual List<Models.Notification> GetForceReshowNotification(string category, string subCategory)
        {
            // Same category and expiry filter as GetActiveNotification, but it needs ForceReshow
            // true and DontAskAgain false instead of State 0. The booleans are formatted into the
            // SQL as True and False.
            string query = "SELECT * from " + Table.Name
                                        + " WHERE NotificationType != 'IN_APP' "
                                        + string.Format("AND {0} < {1} ", new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds(), "ExpiryTimeStamp")
                                        + "AND Category = '" + EscapeSqlValue(category) + "' AND SubCategory = '" + EscapeSqlValue(subCategory) + "' "
                                        + String.Format("AND {0} < {1} ", new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds(), "ExpiryTimeStamp")
                                        + string.Format("AND {0} = {1} ", "ForceReshow", true)
                                        + string.Format("AND {0} = {1} ", "DontAskAgain", false);

            var data = GetValue(Table, query);
            return data;
        }

        #region Schema Management.

        /// <summary>
        /// The stored version is read once, and each step runs when that version is below its
        /// target, so the steps chain. A stored version of 7 runs steps 8, 9 and 10 in that order.
        /// Each step catches its own exception, so a failed step leaves the stored version as it
        /// was and the later steps still run.
        /// </summary>
        private void UpdateDatabaseSchema()
        {
            int version = NotificationTableSchemaVersion;
            this.LogInfo($"Current Schema Version: {version}");

            if (version < 2)
                UpgradeVersion_2();

            if (version < 3)
                UpgradeVersion_3();

            if (version < 4)
                UpgradeVersion_4();

            if (version < 5)
                UpgradeVersion_5();

            if (version < 6)
                UpgradeVersion_6();

            if (version < 7)
                UpgradeVersion_7();

            if (version < 8)
                UpgradeVersion_8();

            if (version < 9)
                UpgradeVersion_9();

            if (version < 10)
                UpgradeVersion_10();
        }

        /// <summary>
        /// Runs the same upgrade chain without the constructor's mutex check. It returns false only
        /// when an exception reaches this level, because each upgrade step already catches its own
        /// failures.
        /// </summary>
        internal bool UpdateDBSchema()
        {
            this.LogInfo("UpdateDBSchema()");
            try
            {
                UpdateDatabaseSchema();
                return true;
            }
            catch (Exception ex)
            {
                this.LogError("Update Schema failed; " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads and writes the version through NotificationStore rather than through this table.
        /// It is virtual so that it can be overridden.
        /// </summary>
        internal virtual int NotificationTableSchemaVersion
        {
            get
            {
                return NotificationStore.NotificationTableSchemaVersion;
            }
            set
            {
                NotificationStore.NotificationTableSchemaVersion = value;
            }
        }

        /// <summary>
        /// Each upgrade step adds its columns and then records its version number. A failure while
        /// adding columns skips the version write, so the next run tries that step again.
        /// </summary>
        private void UpgradeVersion_2()
        {
            try
            {
                // Column list entries pair a column name with the CLR type used to choose the
                // column's type.
                var columnList = new List<Tuple<string, Type>> { Tuple.Create("ScheduleAt", typeof(string)) };
                AddColumnsToTable(columnList, Table);
                NotificationTableSchemaVersion = 2;
            }
            catch (Exception ex)
            {
                this.LogInfo("Add Columns failed; " + ex.Message);
            }
        }
        private void UpgradeVersion_3()
        {
            try
            {
                var columnList = new List<Tuple<string, Type>> { Tuple.Create("ReshowCount", typeof(int)) };
                AddColumnsToTable(columnList, Table);
                NotificationTableSchemaVersion = 3;
            }
            catch (Exception ex)
            {
                this.LogError("Add Columns failed; " + ex.Message);
            }
        }

        private void UpgradeVersion_4()
        {
            try
            {
                var columnList = new List<Tuple<string, Type>> { Tuple.Create("ReShowTimeDuration", typeof(long)) };
                AddColumnsToTable(columnList, Table);
                NotificationTableSchemaVersion = 4;
            }
            catch (Exception ex)
            {
                this.LogError("Add Columns failed; " + ex.Message);
            }
        }

        private void UpgradeVersion_5()
        {
            try
            {
                // Adds 25 columns in one call. Flag-like values such as IsWarning, IsUrlCommand
                // and IsRemoveCommand are stored as int columns, and timestamps are stored as long
                // columns.
                var columnList = new List<Tuple<string, Type>> {
                    Tuple.Create("Title", typeof(string)),
                    Tuple.Create("Category", typeof(string)),
                    Tuple.Create("SubCategory", typeof(string)),
                    Tuple.Create("UrlDisplay", typeof(string)),
                    Tuple.Create("PromotedPage", typeof(string)),
                    Tuple.Create("PromotedPageSecondLevel", typeof(string)),
                    Tuple.Create("Url", typeof(string)),
                    Tuple.Create("Level", typeof(string)),
                    Tuple.Create("Message", typeof(string)),
                    Tuple.Create("IsWarning", typeof(int)),
                    Tuple.Create("NotificationType", typeof(string)),
                    Tuple.Create("IsUrlCommand", typeof(int)),
                    Tuple.Create("IsRemoveCommand", typeof(int)),
                    Tuple.Create("ShownState", typeof(int)),
                    Tuple.Create("ActiveFromTimestamp", typeof(long)),
                    Tuple.Create("EventId", typeof(string)),
                    Tuple.Create("EventType", typeof(string)),
                    Tuple.Create("OriginatedBy", typeof(string)),
                    Tuple.Create("UserId", typeof(string)),
                    Tuple.Create("CreatedAt", typeof(long)),
                    Tuple.Create("UpdatedAt", typeof(long)),
                    Tuple.Create("RequesterClientId", typeof(string)),
                    Tuple.Create("ReceiverClientId", typeof(string)),
                    Tuple.Create("ClientVisibility", typeof(int)),
                    Tuple.Create("RequesterAvatarName", typeof(string))
                };
                AddColumnsToTable(columnList, Table);
                NotificationTableSchemaVersion = 5;
            }
            catch (Exception ex)
            {
                this.LogError("Add Columns failed; " + ex.Message);
            }
        }

        private void UpgradeVersion_6()
        {
            try
            {
                var columnList = new List<Tuple<string, Type>> { Tuple.Create("AdditionalProps", typeof(string)) };
                AddColumnsToTable(columnList, Table);
                NotificationTableSchemaVersion = 6;
            }
            catch (Exception ex)
            {
                this.LogError("Add Columns failed; " + ex.Message);
            }
        }

        private void UpgradeVersion_7()
        {
            try
            {
                // Adds the sub-type, scheduling, priority and template-usage columns needed for
                // version 7.
                var columnList = new List<Tuple<string, Type>>
                {
                    Tuple.Create("NotificationSubType", typeof(string)),
                    Tuple.Create("ShowAfterDays", typeof(int)),
                    Tuple.Create("RepeatCount", typeof(int)),
                    Tuple.Create("Priority", typeof(int)),
                    Tuple.Create("UseMessageTemplate", typeof(int))
                };
                AddColumnsToTable(columnList, Table);
                NotificationTableSchemaVersion = 7;
            }
            catch (Exception ex)
            {
                this.LogError("Add Columns failed: " + ex.Message);
            }
        }

        private void UpgradeVersion_8()
        {
            try
            {
                // These int columns back the ForceReshow and DontAskAgain filters used by
                // GetForceReshowNotification.
                var columnList = new List<Tuple<string, Type>>
                {
                    Tuple.Create("ForceReshow", typeof(int)),
                    Tuple.Create("DontAskAgain", typeof(int))
                };
                AddColumnsToTable(columnList, Table);
                NotificationTableSchemaVersion = 8;
            }
            catch (Exception ex)
            {
                this.LogError("Add Columns failed: " + ex.Message);
            }
        }

        private void UpgradeVersion_9()
        {
            try
            {
                // MainCategory is compared with 0 by GetReshowToastNotifications.
                var columnList = new List<Tuple<string, Type>>
                {
                    Tuple.Create("MainCategory", typeof(int))
                };
                AddColumnsToTable(columnList, Table);
                NotificationTableSchemaVersion = 9;
            }
            catch (Exception ex)
            {
                this.LogError("Add Columns failed: " + ex.Message);
            }
        }

        private void UpgradeVersion_10()
        {
            try
            {
                // NotificationAction is compared with 0 by the in-app and reshow queries.
                var columnList = new List<Tuple<string, Type>>
                {
                    Tuple.Create("NotificationAction", typeof(int))
                };
                AddColumnsToTable(columnList, Table);
                NotificationTableSchemaVersion = 10;
                // Published only after the column is added and version 10 is stored, so any
                // subscribers can query once the column exists.
                EventAggregator.GetEvent<QueryCustomNotificationEvent>().Publish();
            }
            catch (Exception ex)
            {
                this.LogError("Add Columns failed: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Returns rows whose given column equals any value in the list. requestedColumnName is
        /// inserted unescaped, while each value is escaped and quoted.
        /// </summary>
        public List<Notification> GetAllByFieldName(string requestedColumnName, List<string> expectedValueList)
        {
            string columnValueFormated = string.Empty;
            foreach (string columnValue in expectedValueList)
            {
                // Each value gets a trailing comma. For the values a and b'c the text becomes
                // 'a','b''c', and the last comma is removed below.
                columnValueFormated += "'" + EscapeSqlValue(columnValue) + "',";
            }
            // An empty list would produce IN (), so the method returns an empty list without
            // running a query.
            if (columnValueFormated.Length == 0)
            {
                return new List<Notification>();
            }
            return GetValue(Table, "SELECT * from " + Table.Name + " WHERE " + requestedColumnName + " IN (" + columnValueFormated.Remove(columnValueFormated.Length - 1) + ")");
        }

        /// <summary>
        /// Get all notifications where Expiry Timestamp is valid
        /// </summary>
        /// <returns>Notification list</returns>
        public virtual List<Notification> GetAllActiveNotifications()
        {
            // A row is active when its ExpiryTimeStamp is 0 or later than the current Unix second.
            // No other column is checked.
            var query = String.Format("SELECT * from {0} WHERE {1} = 0 OR {2} < {3}",
                Table.Name,
                "ExpiryTimeStamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                "ExpiryTimeStamp");

            return GetValue(Table, query);
        }

        /// <summary>
        /// if any error in repository try to drop table and add notification
        /// </summary>
        /// <returns>if success return true</returns>
        public virtual bool RetryAdding(List<Notification> notificationList)
        {
            // drop and recreate the table, then insert the notifications again
            DropTable(Table.Name);
            // The table is created again from the same definition, so any columns added by schema
            // upgrades are only present if that definition includes them.
            CreateTables(new List<ITable> { Table });
            var response = InsertValues(Table.Name, notificationList);
            this.LogInfo(string.Format("InsertValues Resp: {0}", response));

            return response;
        }
    }

    /// <summary>
    /// Stores notification templates keyed by category and sub-category. It creates its table in
    /// the constructor and has no schema upgrade logic.
    /// </summary>
    public class NotificationTemplateRepository : DatabaseRepository<NotificationTemplate>, INotificationTemplateRepository
    {
        /// <summary>
        /// Template table definition used by every query in this class.
        /// </summary>
        public ITable Table { get; }

        // Set it as public - To be accessed by unit test
        public NotificationTemplateRepository(bool readOnly, bool testMode) : base(readOnly, false)
        {
            // Creates the template table when the repository is constructed.
            Table = new NotificationTemplatesTable();
            CreateTables(new List<ITable> { Table });
        }

        public NotificationTemplateRepository(bool readOnly) : this(readOnly, false)
        {
        }

        public NotificationTemplateRepository() : this(false)
        {
        }

        /// <summary>
        /// Get all notification templates
        /// </summary>
        /// <returns>notification templates list</returns>
        public virtual List<NotificationTemplate> Get()
        {
            return GetValue(Table, "SELECT * from " + Table.Name);
        }

        /// <summary>
        /// Get notification template
        /// </summary>
        /// <param name="category"></param>
        /// <param name="subCategory"></param>
        /// <returns></returns>
        public virtual NotificationTemplate GetNotificationTemplate(string category, string subCategory)
        {
            NotificationTemplate notificationTemplate = null;
            // Reuses the notification repository's quote escaping for both keys. The first
            // matching template is returned, or null when none match.
            var data = GetValue(Table, String.Concat("SELECT * FROM ", Table.Name, " WHERE Category = '", NotificationsRepository.EscapeSqlValue(category), "' AND SubCategory = '", NotificationsRepository.EscapeSqlValue(subCategory), "'"));
            if (data.Count > 0)
            {
                notificationTemplate = data[0];
            }
            return notificationTemplate;
        }

        /// <summary>
        /// Add list of notification templates to repository
        /// </summary>
        /// <param name="notificationTemplateList">list of templates</param>
        public virtual bool Add(List<NotificationTemplate> notificationTemplateList)
        {
            // The result of the base insert is returned unchanged. There is no retry.
            return InsertValues(Table.Name, notificationTemplateList);
        }

        /// <summary>
        /// Delete all notification templates from Repository
        /// </summary>
        public virtual bool DeleteAll()
        {
            return ExecuteNonResultQuery("DELETE from " + Table.Name);
        }
    }

    /// <summary>
    /// Records one row per app launch and reports launch counts and first and last launch times.
    /// </summary>
    public class OmenLaunchTimeStampRepository : DatabaseRepository<OmenLaunchTimeStamp>
    {
        /// <summary>
        /// Launch table definition, kept private to this class.
        /// </summary>
        private ITable _table { get; }

        // Set it as public - To be accessed by unit test
        public OmenLaunchTimeStampRepository() : base(true, false)
        {
            // Creates the launch table when the repository is constructed.
            _table = new OmenLaunchTimeStampTable();
            CreateTables(new List<ITable> { _table });
        }

        /// <summary>
        /// Insert timestamp
        /// </summary>
        public void InsertLaunchTimeStamp()
        {
            // The launch time is stored as Unix seconds in UTC.
            var entry = new OmenLaunchTimeStamp
            {
                AppLaunchTS = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds()
            };
            // The ID is the same timestamp as text, so two launches in the same second get the
            // same ID. GetAppLaunchTimeStampDetails reads the time back by parsing this ID.
            entry.ID = entry.AppLaunchTS.ToString();
            InsertValues(_table.Name, new List<OmenLaunchTimeStamp>() { entry });
        }

        public void GetAppLaunchTimeStampDetails(int days, ref int appLaunchCount, ref long firstLaunchTS, ref long lastLaunchTS)
        {
            // The cutoff is local midnight today minus the given number of days. Passing 0 counts
            // only launches since local midnight today.
            DateTime dt = DateTime.Today.AddDays(-days);
            long janFirstTS = new DateTimeOffset(dt).ToUnixTimeSeconds();
            var data = GetValue(_table, String.Format("SELECT * from {0} WHERE {1} >= {2}", _table.Name, "AppLaunchTS", janFirstTS));
            // The count is always written. firstLaunchTS and lastLaunchTS are left as the caller
            // passed them when no rows match.
            appLaunchCount = data.Count;

            if (data.Count > 0)
            {
                // First and last come from the first and last rows as the query returns them, each
                // read by parsing the row's ID as a long.
                var strFirstLaunchTS = data.ElementAt(0).ID;
                firstLaunchTS = Int64.Parse(strFirstLaunchTS);
                var strLastLaunchTS = data.ElementAt(appLaunchCount - 1).ID;
                lastLaunchTS = Int64.Parse(strLastLaunchTS);
            }
        }

        public long GetFirstLaunchTS()
        {
            long janLastTS = 0;
            // Sorting ascending with LIMIT 1 gives the earliest launch. If the table is empty, 0
            // is returned.
            var data = GetValue(_table, "SELECT * from " + _table.Name + " ORDER BY AppLaunchTS ASC LIMIT 1");

            if (data.Count > 0)
            {
                janLastTS = data.ElementAt(0).AppLaunchTS;
            }
            return janLastTS;
        }
    }
}
