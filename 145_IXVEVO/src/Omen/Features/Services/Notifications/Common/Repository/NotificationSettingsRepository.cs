using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Tables;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository
{
    /// <summary>
    /// Notification settings live primarily in the current user's registry as a JSON list; the
    /// database table is only a migration source and a direct query target.
    /// </summary>
    public class NotificationSettingsRepository : DatabaseRepository<OmenNotificationSettings>, INotificationSettingsRepository
    {
        public ITable Table { get; }

        private readonly string _notificationsSettingsRegKey;
        private readonly string _notificationsEnabledSettingsRegKey;

        private IRegistryService RegistryService { get; }

        private List<OmenNotificationSettings> _notificationSettingsList;

        /// <summary>
        /// The setter serialises to the registry before updating the cached list. If the registry
        /// write throws, the cache keeps its old value.
        /// </summary>
        public List<OmenNotificationSettings> NotificationSettingsList
        {
            get
            {
                return _notificationSettingsList;
            }
            set
            {
                UserNotificationSettingsRegistryValue = JsonConvert.SerializeObject(value);
                _notificationSettingsList = value;
            }
        }

        private string UserNotificationSettingsRegistryValue
        {
            get
            {
                using (var settingKey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser))
                {
                    // Missing value reads as an empty string, which the constructor treats as "no
                    // registry settings".
                    return settingKey.GetValue(_notificationsSettingsRegKey, string.Empty);
                }
            }
            set
            {
                // Writes open the key under HKCU with write access; reads use the service's
                // default overload.
                using (var settingKey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser, true))
                {
                    settingKey.SetValue(_notificationsSettingsRegKey, value);
                }
            }
        }

        public bool NotificationEnabled
        {
            get
            {
                using (var settingKey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser))
                {
                    string notificationEnabled = settingKey.GetValue(_notificationsEnabledSettingsRegKey, string.Empty);
                    // An absent value means enabled. A non-empty value that is not "True" or
                    // "False" makes Convert.ToBoolean throw FormatException.
                    if (!string.IsNullOrEmpty(notificationEnabled))
                        return Convert.ToBoolean(notificationEnabled);
                    else
                        return true;
                }
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationSettingsRepository" /> class.
        /// </summary>
        /// <param name="registryService">The registry service.</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        /// <param name="testMode">if set to <c>true</c> [test mode].</param>
        public NotificationSettingsRepository(IRegistryService registryService, bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            _notificationsSettingsRegKey = "UserNotificationSettings";
            _notificationsEnabledSettingsRegKey = "NotificationEnabledSettings";
            RegistryService = registryService;
            Table = new NotificationSettingesTable();
            // Tables must exist before GetSettingsFromTable is called below.
            CreateTables(new List<ITable>{Table});

            //If Registry has values, use it. Else load from Database or set deafult.

            if (UserNotificationSettingsRegistryValue != null && !UserNotificationSettingsRegistryValue.Equals(string.Empty))
                _notificationSettingsList = JsonConvert.DeserializeObject<List<OmenNotificationSettings>>(UserNotificationSettingsRegistryValue);


            // Registry empty but the table has rows: migrate the rows into the registry. Each
            // check re-reads the registry, so this branch's write makes the next condition false.
            if ((UserNotificationSettingsRegistryValue == null || UserNotificationSettingsRegistryValue.Equals(string.Empty)) && GetSettingsFromTable().Count > 0)
            {
                //Load from Database as registry is empty.
                List<OmenNotificationSettings> notificationSettings = GetSettingsFromTable();

                //Update previously stored AlertStyle. For Overlay, AlertStyle should be ALL
                if (FeatureToggle.Instance.ShouldEnableNotificationsInSharedSettings())
                {
                    // Every migrated row's stored AlertStyle is overwritten, so per-category
                    // styles from the database are not kept.
                    notificationSettings.ForEach(setting => { setting.AlertStyle = "ALL"; });
                }
                else
                {
                    notificationSettings.ForEach(setting => { setting.AlertStyle = "TOAST"; });
                }
                UserNotificationSettingsRegistryValue = JsonConvert.SerializeObject(notificationSettings);
                // Round-trips through JSON so the cached list is a separate copy from the table
                // results.
                _notificationSettingsList = JsonConvert.DeserializeObject<List<OmenNotificationSettings>>(UserNotificationSettingsRegistryValue);
            }

            // Reached only when neither registry nor table has settings; seeds one enabled entry
            // per NotificationCategory name.
            if ((UserNotificationSettingsRegistryValue == null || UserNotificationSettingsRegistryValue.Equals(string.Empty)) && GetSettingsFromTable().Count == 0)
            {
                //Set Default
                _notificationSettingsList = new List<OmenNotificationSettings>();
                // Adding a NotificationCategory member adds a default only for fresh users.
                // Existing registry lists are not extended.
                foreach (var category in new List<string>(Enum.GetNames(typeof(NotificationCategory))))
                {
                    OmenNotificationSettings setting = new OmenNotificationSettings();
                    setting.Category = category;
                    setting.EnableNotification = true;
                    if (FeatureToggle.Instance.ShouldEnableNotificationsInSharedSettings())
                    {
                        // The alert style comes from two different enums depending on the toggle;
                        // the string names must match what readers of AlertStyle expect.
                        setting.AlertStyle = SharedSettings.Models.NotificationAlertType.ALL.ToString();
                    }
                    else
                    {
                        setting.AlertStyle = IXVEVO.UnifiedLogin.Utilities.NotificationAlertType.TOAST.ToString();
                    }
                    _notificationSettingsList.Add(setting);
                }
                UserNotificationSettingsRegistryValue = JsonConvert.SerializeObject(_notificationSettingsList);
            }
            // Currently a no-op, so the schema is left as created.
            UpdateDatabaseSchema();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationSettingsRepository" /> class.
        /// </summary>
        /// <param name="registryService">The registry service.</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        public NotificationSettingsRepository(IRegistryService registryService, bool readOnly) : this(registryService, readOnly, false) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationSettingsRepository" /> class with write access.
        /// </summary>
        /// <param name="registryService">The registry service.</param>
        public NotificationSettingsRepository(IRegistryService registryService) : this(registryService, false) { }

        /// <summary>
        /// Gets the settings from table.
        /// </summary>
        /// <returns>List&lt;OmenNotificationSettings&gt;.</returns>
        public List<OmenNotificationSettings> GetSettingsFromTable()
        {

            // Rows come from the table only, never the registry, so they can differ from
            // NotificationSettingsList.
            return GetValue(Table, "SELECT * from " + Table.Name);
        }


        /// <summary>
        /// Gets the notification settings.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns>OmenNotificationSettings.</returns>
        public virtual OmenNotificationSettings GetNotificationSettings(string category)
        {
            OmenNotificationSettings value = null;
            var list = GetValue(
                Table,
                "SELECT * FROM " + Table.Name + " WHERE Category = '"
                + EscapeSqlLiteral(category, '\'') + "'");

            if (list.Count > 0)
            {
                // If several rows share a category, only the first returned is used; null when
                // none match.
                value = (list)[0];
            }
            return value;
        }

        /// <summary>
        /// Adds the specified notification settings list.
        /// </summary>
        /// <param name="notificationSettingsList">The notification settings list.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public virtual bool Add(List<OmenNotificationSettings> notificationSettingsList)
        {
            // Inserts only; does not remove or replace existing rows, so repeated calls can
            // duplicate categories.
            return InsertValues(Table.Name, notificationSettingsList);
        }

        private void UpdateDatabaseSchema()
        {
        }

        /// <summary>
        /// Updates the schema of Notification Settings database
        /// </summary>
        /// <returns>
        /// true if update is successful
        /// false otherwise
        /// </returns>
        internal bool UpdateDBSchema()
        {
            // Always returns true while UpdateDatabaseSchema is empty.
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
        /// Updates the specified notification category.
        /// </summary>
        /// <param name="notificationCategory">The notification category.</param>
        /// <param name="alertStyle">The toast or banner or none.</param>
        /// <param name="enableNotification">if set to <c>true</c> [enable notification].</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public virtual bool Update(string notificationCategory, string alertStyle, string enableNotification)
        {
            // The category is delimited with double quotes and escaped for double quotes, while
            // the other values use single quotes. Each escape must match its delimiter.
            return ExecuteNonResultQuery("Update " + Table.Name + " SET AlertStyle='" + EscapeSqlLiteral(alertStyle, '\'') +
                                         "', EnableNotification='" + EscapeSqlLiteral(enableNotification, '\'') +
                                         "' WHERE Category = \"" + EscapeSqlLiteral(notificationCategory, '"') +
                                         "\"");
        }

        /// <summary>
        /// Deletes all.
        /// </summary>
        /// <returns>True if successful, false otherwise</returns>
        public virtual bool DeleteAll()
        {
            // Clears the table only; the registry copy is unaffected.
            return ExecuteNonResultQuery("DELETE from " + Table.Name);
        }

        private static string EscapeSqlLiteral(string value, char quote)
        {
            // Doubles the delimiter, e.g. O'Neil with ' becomes O''Neil. Null passes through as
            // null and concatenates as empty.
            return value?.Replace(quote.ToString(), new string(quote, 2));
        }
    }
}
