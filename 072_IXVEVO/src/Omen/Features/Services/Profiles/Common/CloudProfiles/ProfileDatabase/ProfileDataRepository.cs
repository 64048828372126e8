/*
 * Keeps profile entry IDs with their timestamps and deletion flags in a local database table,
 * reached through one lazily created shared instance. Construction creates the profiles table and
 * then upgrades its schema, so the IsValueDeleted column exists once the stored schema version
 * reaches 2. Queries are built by string concatenation, with quotes doubled by the escape helpers
 * before an ID goes inside a quoted literal. Timestamp lookups return -1 when nothing matches, and
 * the MarkAs methods set a flag and write the entry back with InsertValue rather than removing it.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Logger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles.ProfileDatabase
{
    public class ProfileDataRepository : DatabaseRepository<ProfileEntry>, IProfileDataRepository
    {
        private readonly ITable _table;

        #region Singleton

        private static ProfileDataRepository _instance;

        /// <summary>
        /// Created on first access; every later read returns that same object.
        /// </summary>
        public static ProfileDataRepository Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProfileDataRepository();
                }

                return _instance;
            }
        }

        #endregion

        private ProfileDataRepository() : this(false)
        {
        }

        private ProfileDataRepository(bool readOnly) : base(readOnly, false)
        {
            _table = new ProfilesTable();
            // The table must exist before the schema update, because the update adds a column to
            // it.
            CreateTables(new List<ITable>() { _table });
            UpdateDatabaseSchema();
        }

        public void AddProfileEntries(List<ProfileEntry> profiles)
        {
            InsertValues(_table.Name, profiles);
        }

        public void AddProfileEntry(string entry, long timeStamp)
        {
            var entries = new ProfileEntry()
            {
                ID = entry,
                Timestamp = timeStamp,
            };

            AddProfileEntries(new List<ProfileEntry>() { entries });
        }

        public long GetTimestamp(string entry)
        {
            // LIKE is given no added wildcards, so it matches the ID as a whole; only the first
            // row's timestamp is used, and -1 means no row.
            var timestampEntry = GetValue(_table, "SELECT * from " + _table.Name + " WHERE ID LIKE '" + EscapeSingleQuoted(entry) + "'");
            if (timestampEntry.FirstOrDefault() != null)
            {
                return timestampEntry.FirstOrDefault().Timestamp;
            }
            else
            {
                return -1;
            }
        }

        public long GetGreatestTimestampForProfile(string entry)
        {
            // The pattern needs "OmenProfile\" followed somewhere later by "\<entry>\"; for entry
            // "Game", "X\OmenProfile\Keys\Game\Light" matches. The largest timestamp among the
            // matches is returned, or -1 if there are none.
            var timestampEntry = GetValue(_table, "SELECT * from " + _table.Name + " WHERE ID LIKE \"%OmenProfile\\%\\" + EscapeDoubleQuoted(entry) + "\\%\"");
            long timestamp = -1;
            if (timestampEntry.Count > 0)
            {
                timestamp = timestampEntry.Max(x => x.Timestamp);

            }
            return timestamp;
        }

        public List<string> GetDeletedProfileIds()
        {
            return GetValue(_table, "SELECT * from " + _table.Name + " WHERE IsDeleted = 1").Select(x => x.ID).ToList();
        }

        public List<Tuple<string, long>> GetDeletedValues()
        {
            return GetValue(_table, "SELECT * from " + _table.Name + " WHERE IsValueDeleted = 1").Select(x => Tuple.Create(x.ID, x.Timestamp)).ToList();
        }

        public bool DeleteProfile(string entry)
        {
            // The trailing % removes the entry and every ID that starts with it: "A\B" also
            // removes "A\B\C" and "A\BC".
            return ExecuteNonResultQuery("DELETE FROM " + _table.Name + " WHERE ID LIKE '" + EscapeSingleQuoted(entry) + "%'");
        }

        public bool DeleteValue(string entry)
        {
            // Exact comparison, so only rows whose ID equals the entry are removed.
            return ExecuteNonResultQuery("DELETE FROM " + _table.Name + " WHERE ID = '" + EscapeSingleQuoted(entry) + "'");
        }

        public bool MarkAsDeleted(ProfileEntry profile)
        {
            profile.IsDeleted = true;
            return InsertValue(_table.Name, profile.GetProperties());
        }

        public bool MarkFeatureAsDeleted(ProfileEntry profile, long timestamp)
        {
            profile.IsDeleted = true;
            return InsertValue(_table.Name, profile.GetProperties());
        }

        public bool MarkValueAsDeleted(ProfileEntry profile, long timestamp)
        {
            profile.IsValueDeleted = true;
            return InsertValue(_table.Name, profile.GetProperties());
        }

        public bool DeleteProfiles(List<string> entries)
        {
            // A null or empty list returns false without touching the database.
            if (entries == null || entries.Count == 0)
            {
                return false;
            }

            return DeleteItems(_table.Name, entries);
        }

        public bool DeleteAll()
        {
            // Removes every row but leaves the table in place.
            return ExecuteNonResultQuery("DELETE FROM  " + _table.Name);
        }

        private static string EscapeSingleQuoted(string value)
        {
            // Doubling quotes keeps the value inside a single-quoted SQL literal: it's becomes
            // it''s. Null stays null.
            return value?.Replace("'", "''");
        }

        private static string EscapeDoubleQuoted(string value)
        {
            return value?.Replace("\"", "\"\"");
        }

        /// <summary>
        /// The schema version is read from OCCCommonStore. When it is below 2, the int column
        /// IsValueDeleted is added, and version 2 is recorded so the step doesn't run again. If
        /// adding the column throws, the failure is only logged, the version stays unchanged, and
        /// the next construction tries again.
        /// </summary>
        private void UpdateDatabaseSchema()
        {
            OCCCommonStore occ = new OCCCommonStore();
            if (occ.ProfilesTableSchemaVersion < 2)
            {
                try
                {
                    //add new columns for the profiles table
                    var columns = new List<Tuple<string, Type>>()
                {
                    Tuple.Create("IsValueDeleted", typeof(int)),
                };
                    AddColumnsToTable(columns, _table);
                    occ.ProfilesTableSchemaVersion = 2;

                }
                catch (Exception ex)
                {
                    this.LogInfo($"Add Columns failed; {ex.ToString()} :: {ex.Message}");
                }
            }
        }
    }
}
