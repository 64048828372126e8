using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using NotificationCommonLib.Models;
using NotificationCommonLib.Repository.Interfaces;
using NotificationCommonLib.Repository.Tables;
using System;
using System.Collections.Generic;
using System.Linq;


namespace NotificationCommonLib.Repository
{
    /// <summary>
    /// Stores one row per notification ID, and every Update method falls back to inserting a row
    /// when that ID has none.
    /// </summary>
    public class ToastNotificationAnalyticsRepository : DatabaseRepository<ToastNotificationAnalytics>, IToastNotificationAnalyticsRepository
    {
        public ITable Table { get; }

        /// <summary>
        /// The table is created or ensured before any query runs, so every method below can assume
        /// it exists.
        /// </summary>
        public ToastNotificationAnalyticsRepository(bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            Table = new ToastNotificationAnalyticsTable();
            CreateTables(new List<ITable>{ Table });
        }
        public ToastNotificationAnalyticsRepository(bool readOnly) : this(readOnly,false)
        {
            
        }

        public ToastNotificationAnalytics GetToastNotificationAnalyticsById(string notificationId)
        {
            ToastNotificationAnalytics item = null;
          
                  // Single quotes are doubled so the ID stays inside the SQL string literal, e.g.
                  // O'Neil becomes 'O''Neil'.
                  string selectQury = $"SELECT * from {Table.Name} WHERE ID = '" + notificationId?.Replace("'", "''") + "'";

                  var _toast = GetValue(Table, selectQury);
                  // Only the first matching row is returned, and null is returned when nothing
                  // matches.
                  if (_toast.Count > 0)
                  {
                    item = _toast[0];
                  }

            return item;
            
        }
        public bool AddToastAnalytics(ToastNotificationAnalytics toastAnalytics)
        {
            List<ToastNotificationAnalytics> toastNotificationDatas = new List<ToastNotificationAnalytics>() { toastAnalytics };

            return InsertValues(Table.Name, toastNotificationDatas);
        }
        /// <summary>
        /// Looks the row up and then updates or inserts, as two separate steps with no transaction
        /// joining them.
        /// </summary>
        public bool UpdateToastShownAnalytics(string notificationId, long toastShown)
        {
            ToastNotificationAnalytics _value = GetToastNotificationAnalyticsById(notificationId);
            if (_value != null)
            {
                // This query quotes the ID with double quotes, so double quotes are the ones
                // doubled here, not single quotes as in the lookup.
                string query = string.Format("Update {0} SET {1}='{2}'  WHERE {3} = \"{4}\"", Table.Name, "ToastShown", toastShown, "ID", notificationId?.Replace("\"", "\"\""));
                return ExecuteNonResultQuery(query);

            }
            else
            {
                // A new row sets only ToastShown, and the other counters keep the model's
                // defaults.
                ToastNotificationAnalytics newEntry = new ToastNotificationAnalytics()
                {
                    ID = notificationId,
                    ToastShown = toastShown
                };
                return AddToastAnalytics(newEntry);
            }
           
        }
        /// <summary>
        /// Behaves like UpdateToastShownAnalytics but writes the ToastClick column.
        /// </summary>
        public bool UpdateToastClickAnalytics(string notificationId, long toastClick)
        {
            ToastNotificationAnalytics _value = GetToastNotificationAnalyticsById(notificationId);
            if (_value != null)
            {
                // The value given replaces the stored count rather than adding to it, so callers
                // pass the running total.
                string query = string.Format("Update {0} SET {1}='{2}'  WHERE {3} = \"{4}\"", Table.Name, "ToastClick", toastClick, "ID", notificationId?.Replace("\"", "\"\""));
                return ExecuteNonResultQuery(query);

            }
            else
            {
                ToastNotificationAnalytics newEntry = new ToastNotificationAnalytics()
                {
                    ID = notificationId,
                    ToastClick = toastClick
                };
                return AddToastAnalytics(newEntry);
            }

        }
        /// <summary>
        /// Behaves like UpdateToastShownAnalytics but writes the ToastReshow column.
        /// </summary>
        public bool UpdateToastReshowAnalytics(string notificationId, long toastReshow)
        {
            ToastNotificationAnalytics _value = GetToastNotificationAnalyticsById(notificationId);
            if (_value != null)
            {
                string query = string.Format("Update {0} SET {1}='{2}'  WHERE {3} = \"{4}\"", Table.Name, "ToastReshow", toastReshow, "ID", notificationId?.Replace("\"", "\"\""));
                return ExecuteNonResultQuery(query);

            }
            else
            {
                ToastNotificationAnalytics newEntry = new ToastNotificationAnalytics()
                {
                    ID = notificationId,
                    ToastReshow = toastReshow
                };
                return AddToastAnalytics(newEntry);
            }

        }
        /// <summary>
        /// Behaves like UpdateToastShownAnalytics but writes the ToastDismiss column.
        /// </summary>
        public bool UpdateToastDismissAnalytics(string notificationId, long toastDismiss)
        {
            ToastNotificationAnalytics _value = GetToastNotificationAnalyticsById(notificationId);
            if (_value != null)
            {
                string query = string.Format("Update {0} SET {1}='{2}'  WHERE {3} = \"{4}\"", Table.Name, "ToastDismiss", toastDismiss, "ID", notificationId?.Replace("\"", "\"\""));
                return ExecuteNonResultQuery(query);

            }
            else
            {
                ToastNotificationAnalytics newEntry = new ToastNotificationAnalytics()
                {
                    ID = notificationId,
                    ToastDismiss = toastDismiss
                };
                return AddToastAnalytics(newEntry);
            }

        }
        /// <summary>
        /// Behaves like UpdateToastShownAnalytics but writes the ToastBlockForAll column.
        /// </summary>
        public bool UpdateToastBlockForAllAnalytics(string notificationId, long toastBlockForAll)
        {
            ToastNotificationAnalytics _value = GetToastNotificationAnalyticsById(notificationId);
            if (_value != null)
            {
                string query = string.Format("Update {0} SET {1}='{2}'  WHERE {3} = \"{4}\"", Table.Name, "ToastBlockForAll", toastBlockForAll, "ID", notificationId?.Replace("\"", "\"\""));
                return ExecuteNonResultQuery(query);

            }
            else
            {
                ToastNotificationAnalytics newEntry = new ToastNotificationAnalytics()
                {
                    ID = notificationId,
                    ToastBlockForAll = toastBlockForAll
                };
                return AddToastAnalytics(newEntry);
            }

        }
        /// <summary>
        /// Behaves like UpdateToastShownAnalytics but writes the ToastBlockForOGH column.
        /// </summary>
        public bool UpdateToastBlockForOGHAnalytics(string notificationId, long toastBlockForOGH)
        {
            ToastNotificationAnalytics _value = GetToastNotificationAnalyticsById(notificationId);
            if (_value != null)
            {
                string query = string.Format("Update {0} SET {1}='{2}'  WHERE {3} = \"{4}\"", Table.Name, "ToastBlockForOGH", toastBlockForOGH, "ID", notificationId?.Replace("\"", "\"\""));
                return ExecuteNonResultQuery(query);

            }
            else
            {
                ToastNotificationAnalytics newEntry = new ToastNotificationAnalytics()
                {
                    ID = notificationId,
                    ToastBlockForOGH = toastBlockForOGH
                };
                return AddToastAnalytics(newEntry);
            }

        }
    }
}
