/*
 * Defines two publish/subscribe event types, and repositories over four database tables:
 * notifications, notification settings, notification templates and app launch timestamps. Each
 * repository constructor registers its table through CreateTables before any query runs. Queries
 * are built as SQL text with values interpolated directly, and most quoted string values first
 * pass through SqlValue to double the quote character around them. The text then goes to the
 * DatabaseRepository base methods GetValue, ExecuteNonResultQuery, ExecuteScaler, InsertValues and
 * DeleteItems. NotificationsRepository also upgrades its table to schema version 9 one step at a
 * time, and its time filters compare stored Unix-second columns with the clock read at call time.
 */
using IXVEVO.Omen.Core.Common.Events;
namespace NotificationCommonLib.Utilities
{
    /// <summary>
    /// Event type with an object payload that declares no members of its own; the generic arguments
    /// pass the type itself and object to OmenPubSubEventBase.
    /// </summary>
    public class SendToForegroundEvent : OmenPubSubEventBase<SendToForegroundEvent, object>
    {
        public SendToForegroundEvent() : base()
        {
        }
    }
    /// <summary>
    /// Event type that uses the single-argument form of OmenPubSubEventBase, so it names no payload
    /// type, and adds no members.
    /// </summary>
    public class SystemTrayUpdateEvent : OmenPubSubEventBase<SystemTrayUpdateEvent>
    {
        public SystemTrayUpdateEvent() : base()
        {
        }
    }
}
namespace NotificationCommonLib.Repository
{
    /// <summary>
    /// Escapes values that are placed inside quoted SQL literals.
    /// </summary>
    internal static class SqlValue
    {
        /// <summary>
        /// Escapes a value placed inside single quotes.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static string Escape(string value)
        {
            // Doubles each single quote so the value can sit inside '...' in SQL text, for example
            // O'Neil becomes O''Neil. A null input returns null, and interpolating null gives an
            // empty string, so a null argument ends up compared with ''.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Escapes a value placed inside double quotes.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static string EscapeDoubleQuoted(string value)
        {
            // Doubles each double quote for values placed inside "..." in SQL text, for example
            // a"b becomes a""b. Null passes through as null, the same as in Escape.
            return value?.Replace("\"", "\"\"");
        }
    }
}
namespace NotificationCommonLib.Repository
{
    #region
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Model.DataRepository;
    using IXVEVO.Omen.Core.Model.DataRepository.Repository;
    using System;
    using System.Collections.Generic;
    using NotificationCommonLib.Models;
    using NotificationCommonLib.Repository.Interfaces;
    using NotificationCommonLib.Repository.Tables;
    #endregion
    /// <summary>
    /// Repository for per-category settings rows. Each row holds AlertStyle and EnableNotification
    /// as strings, and the Category column is used as the lookup key.
    /// </summary>
    public class NotificationSettingsRepository : DatabaseRepository<OmenNotificationSettings>, INotificationSettingsRepository
    {
        /// <summary>
        /// Table descriptor created in the constructor; every query in this class reads its Name.
        /// </summary>
        public ITable Table { get; }
        public NotificationSettingsRepository(bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            // The table must exist before CreateTables and every later query can use Table.Name.
            Table = new NotificationSettingesTable();
            CreateTables(new List<ITable>
            {
               Table
            });
            // Runs the private schema step directly during construction, with no named mutex
            // guarding it as in NotificationsRepository.
            UpdateDatabaseSchema();
        }
        public NotificationSettingsRepository(bool readOnly) : this(readOnly, false)
        { }

        /// <summary>
        /// Get notificationSettings list
        /// </summary>
        /// <returns></returns>
        public virtual List<OmenNotificationSettings> Get()
        {
            // Returns every settings row, with no filter and no ordering.
            return GetValue(Table, $"SELECT * from {Table.Name}");
        }

        /// <summary>
        /// Gets notification settings with the specified category.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public virtual OmenNotificationSettings GetNotificationSettings(string category)
        {
            OmenNotificationSettings notificationSettings = null;
            // The category is escaped for single quotes. When several rows share a category, only
            // the first one returned is used.
            var settings = GetValue(Table, $"SELECT * FROM {Table.Name} WHERE Category = '{SqlValue.Escape(category)}'");
            // No match yields null rather than an empty object, so callers must check for null.
            if (settings.Count > 0)
            {
                notificationSettings = settings[0];
            }
            return notificationSettings;
        }
        /// <summary>
        /// Add list of notificationSettings
        /// </summary>
        /// <param name="notificationSettingsList"></param>
        /// <returns></returns>
        public virtual bool Add(List<OmenNotificationSettings> notificationSettingsList)
        {
            // Inserts the whole list through the base class and returns its success flag.
            return base.InsertValues(Table.Name, notificationSettingsList);
        }

        /// <summary>
        /// Update notification Schema
        /// </summary>
        private void UpdateDatabaseSchema()
        {

        }

        /// <summary>
        /// Update database schema
        /// </summary>
        /// <returns></returns>
        internal bool UpdateDBSchema()
        {
            // Exceptions from the schema step are logged with their message and turned into false,
            // so callers get a flag instead of an exception.
            try
            {
                UpdateDatabaseSchema();
                return true;
            }
            catch (Exception ex)
            {
                this.LogError($"Update Schema failed; {ex.Message}", "UpdateDBSchema");
                return false;
            }
        }

        /// <summary>
        /// Updates the settings record specified by the notification category.
        /// </summary>
        /// <param name="notificationCategory"></param>
        /// <param name="alertStyle"></param>
        /// <param name="enableNotification"></param>
        /// <returns></returns>
        public virtual bool Update(string notificationCategory, string alertStyle, string enableNotification)
        {
            // Category sits in double quotes and is escaped with EscapeDoubleQuoted, while the two
            // new values sit in single quotes and use Escape. Each quote style must be matched
            // with its own escaper. The result is the base method's success flag.
            return ExecuteNonResultQuery($"Update {Table.Name} " +
                                $"SET AlertStyle='{SqlValue.Escape(alertStyle)}', " +
                                $"EnableNotification='{SqlValue.Escape(enableNotification)}' " +
                                $"WHERE Category = \"{SqlValue.EscapeDoubleQuoted(notificationCategory)}\"");
        }

        /// <summary>
        /// Deletes all settings
        /// </summary>
        public virtual bool DeleteAll()
        {
            // Removes every settings row. The table itself stays in place.
            return ExecuteNonResultQuery($"DELETE from {Table.Name}");
        }
    }
}
namespace NotificationCommonLib.Repository
{
    #region
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Model.DataRepository;
    using IXVEVO.Omen.Core.Model.DataRepository.Repository;
    using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
    using IXVEVO.Omen.Core.Utilities;
    using NotificationCommonLib.Enums;
    using NotificationCommonLib.Models;
    using NotificationCommonLib.Repository.Interfaces;
    using NotificationCommonLib.Repository.Tables;
    using NotificationCommonLib.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    #endregion
    /// <summary>
    /// Repository for notification rows. It adds state-flag queries, expiry-based filters, cleanup
    /// deletes and a numbered chain of column-adding schema upgrades that runs on construction.
    /// </summary>
    public class NotificationsRepository : DatabaseRepository<Notification>, INotificationRepository
    {
        /// <summary>
        /// Descriptor for the notifications table; its Name is used in all SQL built here.
        /// </summary>
        public ITable Table { get; }
        public NotificationsRepository(bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            Table = new NotificationTable();
            CreateTables(new List<ITable>
            {
               Table
            });

            // Opens a named mutex with initial ownership requested. mutexAcquired is true only
            // when this call created the mutex, so while another holder has it open the schema
            // upgrade is skipped for this instance.
            using (Mutex mutex = new Mutex(true, NotificationConstants.NOTIFICATION_REPOSITORY_MUTEX_GUID, out bool mutexAcquired))
            {
                if (mutexAcquired)
                {
                    // Runs only under the mutex, so two instances constructed at once do not both
                    // add the same columns.
                    UpdateDatabaseSchema();
                }
            }
        }
        /// <summary>
        /// Uses testMode false by default.
        /// </summary>
        public NotificationsRepository(bool readOnly) : this(readOnly, false)
        { }
        /// <summary>
        /// Get notifications by NotificationSF flags
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public List<Notification> GetNotificationsByStateFlags(NotificationSF state)
        {
            // The enum's numeric value is used as a bit mask.
            int flag = Convert.ToInt32(state); 
            // Builds "(State & flag) == flag", which matches rows that have all bits of the mask
            // set. For a mask of 5, State 7 matches because 7 & 5 = 5, and State 4 does not
            // because 4 & 5 = 4. A mask of 0 matches every row.
            string condition = string.Format("({0} & {1}) == {2}", nameof(Notification.State), flag, flag);
            // Runs the condition through the repository's query-builder extensions against Table.
            return this.Where(condition).Select(Table);
        }
        /// <summary>
        /// Set Notification state flags
        /// </summary>
        /// <param name="id"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool SetNotificationStateFlags(string id, NotificationSF state)
        {
            int flag = Convert.ToInt32(state);
            // Builds "State = (State | flag)", which only ever adds bits: State 2 with flag 4
            // becomes 6. Existing bits are never cleared here.
            string value = string.Format("{0} = ({1} | {2})", nameof(Notification.State), nameof(Notification.State), flag);
            // Limits the update to the row whose ID equals id, then applies the Set expression;
            // returns the update's success flag.
            return this.Where(nameof(Notification.ID), id)
                .Set(value)
                .Update(Table);
        }

        /// <summary>
        /// Add List of notifications
        /// </summary>
        /// <param name="notificationList"></param>
        /// <returns></returns>
        public virtual bool Add(List<Notification> notificationList)
        {
            // Bulk insert through the base class; returns its success flag.
            return InsertValues(Table.Name, notificationList);
        }

        /// <summary>
        /// Get in app notifications
        /// </summary>
        /// <param name="sortMethod"></param>
        /// <returns></returns>
        public virtual List<Notification> GetInAppNotifications(string sortMethod = "DESC")
        {
            // Normalises the sort argument so only DESC or ASC reach the SQL. "desc" in any case
            // gives DESC, while any other text, including null, gives ASC.
            string sortOrder = string.Equals(sortMethod, "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            // Keeps rows that never expire (ExpiryTimeStamp 0) or whose expiry is still in the
            // future in Unix seconds, drops TOAST rows, and orders by ActiveFromTimestamp.
            return GetValue(Table, $"SELECT * from {Table.Name} " +
                                   $"WHERE ({nameof(Notification.ExpiryTimeStamp)} = 0 OR " +
                                   $"{DateTimeOffset.UtcNow.ToUnixTimeSeconds()} < {nameof(Notification.ExpiryTimeStamp)}) AND " +
                                   $"NotificationType != 'TOAST' " +
                                   $"ORDER BY {nameof(Notification.ActiveFromTimestamp)} {sortOrder}");
        }
        /// <summary>
        /// Welcome notification be deleted from our DB once we show it to the user.
        /// So user will not get welcome notification only once.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsWelcomeNotificationAbsent()
        {
            // The scalar comes only from a welcome row. It is null or empty when no welcome row
            // exists, so other rows do not count as "present".
            return string.IsNullOrEmpty(Convert.ToString(ExecuteScaler($"SELECT 1 from {Table.Name} WHERE Category == '{NotificationCategory.WELCOME}' LIMIT 1")));
        }

        /// <summary>
        /// Get Reshow toast notifications
        /// </summary>
        /// <returns></returns>
        public virtual List<Notification> GetReshowToastNotifications()
        {
            // Reshow candidates are rows whose type is not IN_APP, whose category is not welcome,
            // event-based or gallery, whose expiry lies strictly in the future, whose ReshowCount
            // is above NotificationConstants.ZERO and whose MainCategory is 0. Because the expiry
            // must be in the future, rows with ExpiryTimeStamp 0 are left out here, unlike in
            // GetInAppNotifications.
            return GetValue(Table, $"SELECT * from {Table.Name} " +
                                   $"WHERE NotificationType != 'IN_APP' " +
                                   $"AND {nameof(Notification.Category)} != '{NotificationCategory.WELCOME}'" +
                                   $"AND {nameof(Notification.Category)} != '{NotificationCategory.EVENT_BASED}'" +
                                   $"AND {nameof(Notification.Category)} != '{NotificationCategory.GALLERY}'" +
                                   $"AND {DateTimeOffset.UtcNow.ToUnixTimeSeconds()} < {nameof(Notification.ExpiryTimeStamp)} " +
                                   $"AND {nameof(Notification.ReshowCount)} > {NotificationConstants.ZERO} " +
                                   $"AND {nameof(Notification.MainCategory)} = {0}");
        }

        /// <summary>
        /// Delete all notifications
        /// </summary>
        /// <returns></returns>
        public virtual bool DeleteAll()
        {
            // Removes every notification row of every type.
            return ExecuteNonResultQuery($"DELETE from {Table.Name}");
        }

        /// <summary>
        /// Delete all notifications that are not toast notifications
        /// </summary>
        /// <returns></returns>
        public virtual bool Delete()
        {
            // Keeps TOAST rows and deletes all other rows.
            return ExecuteNonResultQuery($"DELETE from {Table.Name} WHERE NotificationType != 'TOAST'");
        }

        public virtual bool DeleteByIds(List<string> notificationId)
        {
            // Delegates removal by ID to the base DeleteItems and returns its success flag.
            return base.DeleteItems(Table.Name, notificationId);
        }
        /// <summary>
        /// To avoid db size too bigger remove expired notification base on expiryTimestamp
        /// </summary>
        /// <returns></returns>
        public virtual bool DeleteExpiredToastNotifications()
        {
            // The cutoff is now minus KEEP_EXPIRED_NOTIFICATION_DAYS. Non-IN_APP rows whose
            // positive expiry falls before that cutoff are deleted. With a keep period of N days,
            // a row that expired N+1 days ago is removed, while one that expired yesterday stays.
            // Rows with ExpiryTimeStamp 0 are kept by the last condition.
            return ExecuteNonResultQuery($"DELETE from {Table.Name} " +
                   $"WHERE NotificationType != 'IN_APP' AND " +
                   $"{DateTimeOffset.UtcNow.AddDays(-NotificationConstants.KEEP_EXPIRED_NOTIFICATION_DAYS).ToUnixTimeSeconds()} > {nameof(Notification.ExpiryTimeStamp)} AND " +
                   $"{nameof(Notification.ExpiryTimeStamp)} > 0");
        }

        /// <summary>
        /// Delete user specific notifications
        /// </summary>
        /// <returns></returns>
        public virtual bool DeleteUserSpecificNotifications()
        {
            // Deletes rows whose UserId is not null and not blank after Trim. Rows with no user,
            // or a whitespace-only user, are kept.
            return ExecuteNonResultQuery($"DELETE from {Table.Name} WHERE {nameof(Notification.UserId)} is not null and Trim({nameof(Notification.UserId)}) != '' ");
        }

        /// <summary>
        /// Get notification specified by the id.
        /// </summary>
        /// <param name="notificationId"></param>
        /// <returns></returns>
        public virtual Notification GetById(string notificationId)
        {
            Notification notification = null;
            // Looks up by ID with single-quote escaping and returns the first row, or null when
            // none matches.
            var notifications = GetValue(Table, $"SELECT * from {Table.Name} WHERE ID = '{SqlValue.Escape(notificationId)}'");
            if (notifications.Count > 0)
            {
                notification = notifications[0];
            }
            return notification;
        }
        /// <summary>
        /// Get the latest not shown the notification record with the specified category and subcategory.
        /// </summary>
        /// <param name="notificationSubCategory"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public virtual Notification GetLatestNotificationBySubCategory(string notificationSubCategory, string category)
        {
            Notification notification = null;
            // Filters on subcategory and category, excludes TOAST, requires an expiry in the
            // future and ShownState 0. The code takes the first row of the result and has no ORDER
            // BY clause.
            var notifications = GetValue(Table, $"SELECT * from {Table.Name} " +
                                                      $"WHERE SubCategory = '{SqlValue.Escape(notificationSubCategory)}' " +
                                                        $"AND Category = '{SqlValue.Escape(category)}' " +
                                                      $"AND NotificationType != '{NotificationConstants.TOAST}' " +
                                                      $"AND {DateTimeOffset.UtcNow.ToUnixTimeSeconds()} < {nameof(Notification.ExpiryTimeStamp)} " +
                                                      $"AND ({nameof(Notification.ShownState)} == {0})"); 
            // An empty result returns null.
            if (notifications.Count > 0)
            {
                notification = notifications[0];
            }
            return notification;
        }

        /// <summary>
        /// Get the notifications by FieldName 
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public virtual List<Notification> GetDistinctFieldName(string fieldName)
        {
            // fieldName is placed into the SQL as a column name, not as a quoted value.
            return GetValue(Table, $"SELECT DISTINCT {fieldName} from {Table.Name}");
        }
       
        /// <summary>
        /// Updates the ShownState specified by the notification Id.
        /// </summary>
        /// <param name="notificationId"></param>
        /// <param name="isRead"></param>
        /// <returns></returns>
        public virtual bool Update(string notificationId, int isRead = 2)
        {
            // Writes isRead into ShownState, 2 by default, for the row whose ID matches. The ID is
            // wrapped in double quotes and escaped with EscapeDoubleQuoted.
            return ExecuteNonResultQuery($"Update {Table.Name} " +
                   $"SET {nameof(Notification.ShownState)}='{isRead}' " +
                   $" WHERE {nameof(Notification.ID)} = \"{SqlValue.EscapeDoubleQuoted(notificationId)}\"");
        }

        /// <summary>
        /// Get active notification
        /// </summary>
        /// <param name="category"></param>
        /// <param name="subCategory"></param>
        /// <returns></returns>
        public virtual List<Notification> GetActiveNotification(string category, string subCategory)
        {
            // Active means the type is not IN_APP, the category and subcategory match, the expiry
            // is in the future and State is exactly 0, so no state flag has been set through
            // SetNotificationStateFlags.
            return GetValue(Table, $"SELECT * from {Table.Name} " +
                                   $"WHERE NotificationType != 'IN_APP' " +
                                   $"AND Category = '{SqlValue.Escape(category)}' AND SubCategory = '{SqlValue.Escape(subCategory)}' " +
                                   $"AND {DateTimeOffset.UtcNow.ToUnixTimeSeconds()} < {nameof(Notification.ExpiryTimeStamp)} " +
                                   $"AND ({nameof(Notification.State)} = {0})");
        }

        /// <summary>
        /// Get Force Reshow notifications
        /// </summary>
        /// <param name="category"></param>
        /// <param name="subCategory"></param>
        /// <returns></returns>
        public virtual List<Notification> GetForceReshowNotification(string category, string subCategory)
        {
            // Matches non-IN_APP, unexpired rows for the category and subcategory that have
            // ForceReshow set and DontAskAgain cleared. The bool values are written into the SQL
            // text by C#'s bool formatting, as True and False.
            return GetValue(Table, $"SELECT * from {Table.Name} WHERE NotificationType != 'IN_APP' " +
                                  $"AND {DateTimeOffset.UtcNow.ToUnixTimeSeconds()} < {nameof(Notification.ExpiryTimeStamp)} " +                                  
                                  $"AND Category = '{SqlValue.Escape(category)}' AND SubCategory = '{SqlValue.Escape(subCategory)}' " +
                                  $"AND {DateTimeOffset.UtcNow.ToUnixTimeSeconds()} < {nameof(Notification.ExpiryTimeStamp)} " +
                                  $"AND {nameof(Notification.ForceReshow)} = {true} " +
                                  $"AND {nameof(Notification.DontAskAgain)} = {false} ");
        }

        /// <summary>
        /// Update Notification Schema
        /// </summary>
        private void UpdateDatabaseSchema()
        {
            // The stored version is read once, and every later check compares against this local
            // copy, not the value that each step writes back.
            int dbSchemaVersion = NotificationTableSchemaVersion;

            // Each step runs when the starting version is below its number, and the steps run in
            // ascending order. A stored version of 6 runs steps 7, 8 and 9. A fresh store
            // reporting 0 or 1 runs all eight steps.
            if (dbSchemaVersion < 2)
            {
                UpgradeVersion_2();
            }
            if (dbSchemaVersion < 3)
            {
                UpgradeVersion_3();
            }
            if (dbSchemaVersion < 4)
            {
                UpgradeVersion_4();
            }
            if (dbSchemaVersion < 5)
            {
                UpgradeVersion_5();
            }
            if (dbSchemaVersion < 6)
            {
                UpgradeVersion_6();
            }
            if (dbSchemaVersion < 7)
            {
                UpgradeVersion_7();
            }
            if (dbSchemaVersion < 8)
            {
                UpgradeVersion_8();
            }
            if (dbSchemaVersion < 9)
            {
                // After the chain, the stored version holds whatever the last step that did not
                // throw wrote.
                UpgradeVersion_9();
            }
        }

        /// <summary>
        /// Update database schema
        /// </summary>
        /// <returns></returns>
        internal bool UpdateDBSchema()
        {
            // Every upgrade step catches its own exceptions, so this returns false only when
            // something outside them throws, such as reading NotificationTableSchemaVersion. It
            // does not take the named mutex used by the constructor.
            try
            {
                UpdateDatabaseSchema();
                return true;
            }
            catch (Exception ex)
            {
                this.LogError($"Update Schema failed; {ex.Message}", "UpdateDBSchema");
                return false;
            }
        }
        /// <summary>
        /// Get / Set Notification table schema version.
        /// </summary>
        internal virtual int NotificationTableSchemaVersion
        {
            // Reads and writes NotificationStore.NotificationTableSchemaVersion. The property is
            // virtual, so a subclass can supply a different source.
            get => NotificationStore.NotificationTableSchemaVersion;
            set => NotificationStore.NotificationTableSchemaVersion = value;
        }

        /// <summary>
        /// Upgrade version 2 with ScheduleAt
        /// </summary>
        private void UpgradeVersion_2()
        {
            try
            {
                // Each tuple pairs a column name with the CLR type that AddColumnsToTable receives
                // for it.
                var columnsData = new List<Tuple<string, Type>>
                {
                    Tuple.Create("ScheduleAt", typeof(string))
                };
                AddColumnsToTable(columnsData, Table);
                // The version is written only after AddColumnsToTable returns without throwing.
                NotificationTableSchemaVersion = 2;
            }
            catch (Exception ex)
            {
                // On failure the message is logged and the version is left as it was, so the
                // upgrade chain carries on with the next step.
                this.LogInfo($"Add Columns failed; {ex.Message}", "UpgradeVersion_2");
            }
        }

        /// <summary>
        /// Upgrade version 3 with ReshowCount
        /// </summary>
        private void UpgradeVersion_3()
        {
            try
            {
                var columnsData = new List<Tuple<string, Type>>
                {
                    Tuple.Create("ReshowCount", typeof(int))
                };
                AddColumnsToTable(columnsData, Table);
                // The same pattern as step 2: the version is raised only after the column was
                // added.
                NotificationTableSchemaVersion = 3;
            }
            catch (Exception ex)
            {
                this.LogError($"Add Columns failed; {ex.Message}", "UpgradeVersion_3");
            }
        }
        /// <summary>
        /// Upgrade version 4 with ReShowTimeDuration
        /// </summary>
        private void UpgradeVersion_4()
        {
            try
            {
                var columnsData = new List<Tuple<string, Type>>
                {
                    Tuple.Create("ReShowTimeDuration", typeof(long)),
                };
                AddColumnsToTable(columnsData, Table);
                // ReShowTimeDuration is added as a long column before version 4 is recorded.
                NotificationTableSchemaVersion = 4;
            }
            catch (Exception ex)
            {
                this.LogError($"Add Columns failed; {ex.Message}", "UpgradeVersion_4");
            }
        }

        /// <summary>
        /// Upgrade version 5 with Welcome notification display changes
        /// </summary>
        private void UpgradeVersion_5()
        {
            try
            {
                // Adds the main display, routing, event and client fields in one call. All of them
                // share a single success or failure.
                var columnsData = new List<Tuple<string, Type>>
                {
                    Tuple.Create(nameof(Notification.Title), typeof(string)),
                    Tuple.Create(nameof(Notification.Category), typeof(string)),
                    Tuple.Create(nameof(Notification.SubCategory), typeof(string)),
                    Tuple.Create(nameof(Notification.UrlDisplay), typeof(string)),
                    Tuple.Create(nameof(Notification.PromotedPage), typeof(string)),
                    Tuple.Create(nameof(Notification.PromotedPageSecondLevel), typeof(string)),
                    Tuple.Create(nameof(Notification.Url), typeof(string)),
                    Tuple.Create(nameof(Notification.Level), typeof(string)),
                    Tuple.Create(nameof(Notification.Message), typeof(string)),
                    Tuple.Create(nameof(Notification.IsWarning), typeof(int)),
                    Tuple.Create(nameof(Notification.NotificationType), typeof(string)),
                    Tuple.Create(nameof(Notification.UrlCommand), typeof(int)),
                    Tuple.Create(nameof(Notification.RemoveCommand), typeof(int)),
                    Tuple.Create(nameof(Notification.ShownState), typeof(int)),
                    Tuple.Create(nameof(Notification.ActiveFromTimestamp), typeof(long)),
                    Tuple.Create(nameof(Notification.EventId), typeof(string)),
                    Tuple.Create(nameof(Notification.EventType), typeof(string)),
                    Tuple.Create(nameof(Notification.OriginatedBy), typeof(string)),
                    Tuple.Create(nameof(Notification.UserId), typeof(string)),
                    Tuple.Create(nameof(Notification.CreatedAt), typeof(long)),
                    Tuple.Create(nameof(Notification.UpdatedAt), typeof(long)),
                    Tuple.Create(nameof(Notification.RequesterClientId), typeof(string)),
                    Tuple.Create(nameof(Notification.ReceiverClientId), typeof(string)),
                    Tuple.Create(nameof(Notification.ClientVisibility), typeof(int)),
                    Tuple.Create(nameof(Notification.RequesterAvatarName), typeof(string))
                };
                AddColumnsToTable(columnsData, Table);
                // Recorded only if the whole batch above was added without an exception.
                NotificationTableSchemaVersion = 5;
            }
            catch (Exception ex)
            {
                this.LogError($"Add Columns failed; {ex.Message}", "UpgradeVersion_5");
            }
        }
        /// <summary>
        /// Upgrade version 6 with additionalProps
        /// </summary>
        private void UpgradeVersion_6()
        {
            try
            {
                var columnsData = new List<Tuple<string, Type>>
                {
                    Tuple.Create(nameof(Notification.AdditionalProps), typeof(string))
                };
                AddColumnsToTable(columnsData, Table);
                // AdditionalProps is stored as a string column.
                NotificationTableSchemaVersion = 6;
            }
            catch (Exception ex)
            {
                this.LogError($"Add Columns failed; {ex.Message}", "UpgradeVersion_6");
            }
        }

        /// <summary>
        /// Upgrade version 7 with NotificationSubType, ShowAfterDays, RepeatCount, Priority, UseMessageTemplate
        /// </summary>
        private void UpgradeVersion_7()
        {
            try
            {
                var columnsData = new List<Tuple<string, Type>>
                {
                    Tuple.Create(nameof(Notification.NotificationSubType), typeof(string)),
                    Tuple.Create(nameof(Notification.ShowAfterDays), typeof(int)),
                    Tuple.Create(nameof(Notification.RepeatCount), typeof(int)),
                    Tuple.Create(nameof(Notification.Priority), typeof(int)),
                    Tuple.Create(nameof(Notification.UseMessageTemplate), typeof(int))
                };
                // The five version 7 columns are added together, then the version becomes 7.
                AddColumnsToTable(columnsData, Table);
                NotificationTableSchemaVersion = 7;
            }
            catch (Exception ex)
            {
                this.LogError($"Add Columns failed: {ex.Message}", "UpgradeVersion_7");
            }
        }

        /// <summary>
        /// Upgrade version 8 with DontAskAgain and ForceReshow
        /// </summary>
        private void UpgradeVersion_8()
        {
            try
            {
                var columnsData = new List<Tuple<string, Type>>
                {
                    Tuple.Create(nameof(Notification.ForceReshow), typeof(int)),
                    Tuple.Create(nameof(Notification.DontAskAgain), typeof(int)),
                };
                // ForceReshow and DontAskAgain are int columns, and GetForceReshowNotification
                // filters on them.
                AddColumnsToTable(columnsData, Table);
                NotificationTableSchemaVersion = 8;
            }
            catch (Exception ex)
            {
                this.LogError($"Add Columns failed: {ex.Message}", "UpgradeVersion_8");
            }
        }
        /// <summary>
        /// Upgrade version 9 with MainCategory
        /// </summary>
        private void UpgradeVersion_9()
        {
            try
            {
                var columnsData = new List<Tuple<string, Type>>
                {
                    Tuple.Create(nameof(Notification.MainCategory), typeof(int)),
                };
                AddColumnsToTable(columnsData, Table);
                // MainCategory is the column that GetReshowToastNotifications requires to be 0.
                // Version 9 is the last step in the chain.
                NotificationTableSchemaVersion = 9;
            }
            catch (Exception ex)
            {
                this.LogError($"Add Columns failed: {ex.Message}", "UpgradeVersion_9");
            }
        }

        /// <summary>
        /// Gets all the records from the table specified by the collection where the specified column name has the value as the one specified in the collection.
        /// </summary>
        /// <param name="requestedColumnName"></param>
        /// <param name="expectedValueList"></param>
        /// <returns></returns>
        public List<Notification> GetAllByFieldName(string requestedColumnName, List<string> expectedValueList)
        {
            // Builds a comma-separated list of single-quoted, escaped values. ["x", "o'k"] becomes
            // 'x','o''k', before the trailing comma is dropped below.
            string values = string.Empty;
            foreach (var id in expectedValueList)
            {
                values = values + "'" + SqlValue.Escape(id) + "'" + ",";
            }
            // An empty list produces no values, so the method returns an empty list without
            // querying instead of sending "IN ()".
            if (values.Length == 0)
            {
                return new List<Notification>();
            }
            // Remove drops the final comma. requestedColumnName is used directly as the column in
            // the IN filter.
            return GetValue(Table, $"SELECT * from {Table.Name} WHERE {requestedColumnName} IN (" + values.Remove(values.Length - 1) + ")");
        }
        /// <summary>
        /// Get all active notifications
        /// </summary>
        /// <returns></returns>
        public virtual List<Notification> GetAllActiveNotifications()
        {
            // Returns rows of every type, toasts included, that never expire (0) or expire after
            // the current Unix second.
            return GetValue(Table, $"SELECT * from {Table.Name} " +
                                    $"WHERE {nameof(Notification.ExpiryTimeStamp)} = 0 OR {DateTimeOffset.UtcNow.ToUnixTimeSeconds()} < {nameof(Notification.ExpiryTimeStamp)}");
        }
    }
}
namespace NotificationCommonLib.Repository
{
    #region
    using IXVEVO.Omen.Core.Model.DataRepository;
    using IXVEVO.Omen.Core.Model.DataRepository.Repository;
    using System.Collections.Generic;
    using NotificationCommonLib.Models;
    using NotificationCommonLib.Repository.Interfaces;
    using NotificationCommonLib.Repository.Tables;
    #endregion
    /// <summary>
    /// Repository for message templates keyed by category and subcategory. It has no schema-upgrade
    /// step.
    /// </summary>
    public class NotificationTemplateRepository : DatabaseRepository<NotificationTemplate>, INotificationTemplateRepository
    {
        public ITable Table { get; }
        public NotificationTemplateRepository(bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            // The table is created before any query, as in the other repositories.
            Table = new NotificationTemplatesTable();
            CreateTables(new List<ITable>
            {
               Table
            });
        }
        public NotificationTemplateRepository(bool readOnly) : this(readOnly, false)
        { }

        /// <summary>
        /// Get notification templates list
        /// </summary>
        /// <returns></returns>
        public virtual List<NotificationTemplate> Get()
        {
            // Returns every template row, unfiltered.
            return GetValue(Table, $"SELECT * from {Table.Name}");
        }

        /// <summary>
        /// Gets notification template with the specified category and subcategory.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="subCategory"></param>
        /// <returns></returns>
        public virtual NotificationTemplate GetNotificationTemplate(string category, string subCategory)
        {
            NotificationTemplate notificationTemplate = null;
            // Both keys are escaped for single quotes. With duplicates, the first row returned
            // wins, and with no match the result is null.
            var notifications = GetValue(Table, $"SELECT * FROM {Table.Name} WHERE Category = '{SqlValue.Escape(category)}' AND SubCategory = '{SqlValue.Escape(subCategory)}'");
            if (notifications.Count > 0)
            {
                notificationTemplate = notifications[0];
            }
            return notificationTemplate;
        }

        /// <summary>
        /// Add list of notificationTemplates
        /// </summary>
        /// <param name="notificationTemplateList"></param>
        /// <returns></returns>
        public virtual bool Add(List<NotificationTemplate> notificationTemplateList)
        {
            // Bulk insert through the base class; returns its success flag.
            return base.InsertValues(Table.Name, notificationTemplateList);
        }

        /// <summary>
        /// Deletes all templates
        /// </summary>
        public virtual bool DeleteAll()
        {
            // Removes every template row.
            return ExecuteNonResultQuery($"DELETE from {Table.Name}");
        }
    }
}
namespace NotificationCommonLib.Repository
{
    #region
    using IXVEVO.Omen.Core.Model.DataRepository;
    using IXVEVO.Omen.Core.Model.DataRepository.Repository;
    using System.Collections.Generic;
    using System.Linq;

    using NotificationCommonLib.Repository.Tables;
    using NotificationCommonLib.Models;
    #endregion
    /// <summary>
    /// Records one row per app launch, keyed by its Unix-second timestamp, and answers count and
    /// first/last questions over those rows.
    /// </summary>
    public class OmenLaunchTimeStampRepository : DatabaseRepository<OmenLaunchTimeStamp>
    {
        /// <summary>
        /// Private table descriptor whose Name is used in every query here.
        /// </summary>
        private ITable _table { get; }
        /// <summary>
        /// Passes readOnly true and testMode false to the base class and takes no parameters.
        /// </summary>
        public OmenLaunchTimeStampRepository() : base(readOnly: true, testMode: false)
        {
            _table = new OmenLaunchTimeStampTable();
            CreateTables(new List<ITable>
            {
               _table
            });
        }

        /// <summary>
        /// Whenever we launch OMEN, will insert a LaunchTimeStamp
        /// </summary>
        public void InsertLaunchTimeStamp()
        {
            // The launch time is the current UTC instant in Unix seconds.
            var objOmenLaunchTimeStamp = new OmenLaunchTimeStamp()
            {
                AppLaunchTS = new System.DateTimeOffset(System.DateTime.UtcNow).ToUnixTimeSeconds()
            };

            //uniqueID
            objOmenLaunchTimeStamp.ID = objOmenLaunchTimeStamp.AppLaunchTS.ToString();
            // The ID is the same number as text, so two launches in the same second share one ID.
            InsertValues(_table.Name, new List<OmenLaunchTimeStamp> { objOmenLaunchTimeStamp });
        }

        /// <summary>
        /// To get OMEN app launch count based on days.
        /// </summary>
        /// <param name="days"></param>
        /// <param name="appLaunchCount"></param>
        /// <param name="firstLaunchTS"></param>
        /// <param name="lastLaunchTS"></param>
        public void GetAppLaunchTimeStampDetails(int days, ref int appLaunchCount, ref long firstLaunchTS, ref long lastLaunchTS)
        {
            // The window starts at local midnight days days ago. DateTime.Today is a local time,
            // so the offset is the machine's zone before conversion to Unix seconds. With days =
            // 0, the window starts at today's local midnight.
            long dateSearch = new System.DateTimeOffset(System.DateTime.Today.AddDays(-days)).ToUnixTimeSeconds();
            // Fetches launches at or after the window start. The query has no ORDER BY, so first
            // and last below mean the first and last rows returned.
            List<OmenLaunchTimeStamp> data = GetValue(_table, $"SELECT * from {_table.Name} WHERE {nameof(OmenLaunchTimeStamp.AppLaunchTS)} >= {dateSearch}");

            // The count is always written, even when it is 0.
            appLaunchCount = data.Count;

            // With no rows, firstLaunchTS and lastLaunchTS keep whatever the caller passed in.
            if (data.Count > 0)
            {
                string first_ph =  data.ElementAt(0).ID;
                // Parses the ID back to a number, which relies on InsertLaunchTimeStamp storing
                // the timestamp text as the ID. A non-numeric ID makes long.Parse throw a
                // FormatException.
                firstLaunchTS = long.Parse(first_ph);
                // appLaunchCount - 1 is the index of the last row returned.
                string last_ph = data.ElementAt(appLaunchCount - 1).ID;
                lastLaunchTS = long.Parse(last_ph);
            }
        }

        /// <summary>
        /// To get OMEN app first launch time stamp happened on user system
        /// </summary>
        /// <returns></returns>
        public long GetFirstLaunchTS()
        {
            long retVal = 0;
            // Sorting ascending with LIMIT 1 gives the oldest recorded launch.
            List<OmenLaunchTimeStamp> data = GetValue(_table, $"SELECT * from {_table.Name} ORDER BY AppLaunchTS ASC LIMIT 1");

            if (data.Count > 0)
            {
                // Reads the AppLaunchTS column directly, not the ID.
                retVal = data.ElementAt(0).AppLaunchTS;
            }

            // Returns 0 when no launch has been recorded.
            return retVal;
        }
    }
}
