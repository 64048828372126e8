/*
 * Hold the state passed between steps over a DatabaseRepository<TRepo>: each type keeps the
 * repository reference, RepositoryWhere and its subclasses keep a list of where-clause strings
 * that starts empty, and RepositorySet adds a second list of set-clause strings.
 */
using LiteDB;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions
{
    public class RepositoryAction<TRepo> where TRepo : IEntry, new()
    {
        internal DatabaseRepository<TRepo> Repository { get; set; }
    }

    public class RepositoryWhere<TRepo> : RepositoryAction<TRepo> where TRepo : IEntry, new()
    {
        public RepositoryWhere()
        {
            WhereClauses = new List<string>();
        }
        internal List<string> WhereClauses { get; set; }
    }

    /// <summary>
    /// The And and Or variants add no members and differ only by type.
    /// </summary>
    public class RepositoryAndWhere<TRepo> : RepositoryWhere<TRepo> where TRepo : IEntry, new()
    {
    }

    public class RepositoryOrWhere<TRepo> : RepositoryWhere<TRepo> where TRepo : IEntry, new()
    {
    }

    public class RepositorySet<TRepo> : RepositoryWhere<TRepo> where TRepo : IEntry, new()
    {
        public RepositorySet()
        {
            SetClauses = new List<string>();
        }

        internal List<string> SetClauses { get; set; }
    }
}
