/*
 * Builds SQL text fluently on top of a DatabaseRepository. Where starts a clause list, AndWhere
 * and OrWhere extend it, and Set adds assignments. Select, Update and Delete join these lists into
 * one statement and pass it to GetValue or ExecuteNonResultQuery. Values are written as
 * single-quoted strings with quotes doubled, while raw-query overloads go in verbatim. When a
 * chain switches between AND and OR, the earlier clauses are first grouped in parentheses so the
 * precedence stays as written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions
{
    public static class RepositoryExtensions
    {
        public static List<TRepo> Select<TRepo>(this DatabaseRepository<TRepo> source, ITable table) where TRepo : IEntry, new()
        {
            string query = "SELECT * from " + table.Name;
            return source.GetValue(table, query);
        }

        /// <summary>
        /// The compiler picks the overload for the most specific static chain type, so an OR chain
        /// reaches the overload that joins with OR rather than this AND one.
        /// </summary>
        public static List<TRepo> Select<TRepo>(this RepositoryWhere<TRepo> source, ITable table) where TRepo : IEntry, new()
        {
            string query = "SELECT * from " + table.Name
                            + " WHERE " + string.Join(" AND ", source.WhereClauses.ToArray());
            return source.Repository.GetValue(table, query);
        }
        public static List<TRepo> Select<TRepo>(this RepositoryAndWhere<TRepo> source, ITable table) where TRepo : IEntry, new()
        {
            string query = "SELECT * from " + table.Name
                            + " WHERE " + string.Join(" AND ", source.WhereClauses.ToArray());
            return source.Repository.GetValue(table, query);
        }
        /// <summary>
        /// Example: Where("A", 1).OrWhere("B", 2) gives SELECT * from T WHERE A = '1' OR B = '2'.
        /// </summary>
        public static List<TRepo> Select<TRepo>(this RepositoryOrWhere<TRepo> source, ITable table) where TRepo : IEntry, new()
        {
            string query = "SELECT * from " + table.Name
                            + " WHERE " + string.Join(" OR ", source.WhereClauses.ToArray());
            return source.Repository.GetValue(table, query);
        }



        /// <summary>
        /// Passes straight through to InsertValues with the table's name; no other setting of the
        /// table is used here.
        /// </summary>
        public static bool InsertOrUpdate<TRepo>(this IDatabaseRepository<TRepo> source, ITable table, IEnumerable<IEntry> items) where TRepo : IEntry, new()
        {
            return source.InsertValues(table.Name, items);
        }

        /// <summary>
        /// Wraps the single item in a one-element list for the same call.
        /// </summary>
        public static bool InsertOrUpdate<TRepo>(this IDatabaseRepository<TRepo> source, ITable table, IEntry item) where TRepo : IEntry, new()
        {
            return source.InsertValues(table.Name, new List<IEntry>() { item });
        }




        /// <summary>
        /// Example: Where("ID", 7).Set("Name", "x").Set("Age", 3) gives UPDATE T SET Name='x',
        /// Age='3' WHERE ID = '7'; every value is quoted, numbers included.
        /// </summary>
        public static bool Update<TRepo>(this RepositorySet<TRepo> source, ITable table) where TRepo : IEntry, new()
        {
            return source.Repository.ExecuteNonResultQuery("UPDATE " + table.Name + " SET " + string.Join(", ", source.SetClauses)
                     + " WHERE " + string.Join(" AND ", source.WhereClauses.ToArray()));
        }

        public static bool Delete<TRepo>(this RepositoryWhere<TRepo> source, ITable table) where TRepo : IEntry, new()
        {
            return source.Repository.ExecuteNonResultQuery("DELETE FROM " + table.Name
                     + " WHERE " + string.Join(" AND ", source.WhereClauses.ToArray()));
        }
        public static bool Delete<TRepo>(this RepositoryAndWhere<TRepo> source, ITable table) where TRepo : IEntry, new()
        {
            return source.Repository.ExecuteNonResultQuery("DELETE FROM " + table.Name
                     + " WHERE " + string.Join(" AND ", source.WhereClauses.ToArray()));
        }
        /// <summary>
        /// An OR chain deletes the rows that match any one of its clauses.
        /// </summary>
        public static bool Delete<TRepo>(this RepositoryOrWhere<TRepo> source, ITable table) where TRepo : IEntry, new()
        {
            return source.Repository.ExecuteNonResultQuery("DELETE FROM " + table.Name
                     + " WHERE " + string.Join(" OR ", source.WhereClauses.ToArray()));
        }


        /// <summary>
        /// Shares the WhereClauses list with the source instead of copying it, except that an OR chain
        /// is grouped into one clause. Quotes inside the
        /// value are doubled, so O'Brien becomes 'O''Brien'. A null value gives name=''.
        /// </summary>
        public static RepositorySet<TRepo> Set<TRepo, TArg>(this RepositoryWhere<TRepo> source, string propertyName, TArg propertyValue) where TRepo : IEntry, new()
        {
            var repoSet = NewSet(source);
            repoSet.SetClauses.Add(string.Format("{0}='{1}'", propertyName, propertyValue?.ToString().Replace("'", "''")));
            return repoSet;
        }

        /// <summary>
        /// When the source is itself a RepositorySet, its SET clauses are copied over, so each Set
        /// call adds to the earlier assignments instead of replacing them.
        /// </summary>
        private static RepositorySet<TRepo> NewSet<TRepo>(RepositoryWhere<TRepo> source) where TRepo : IEntry, new()
        {
            var repoSet = new RepositorySet<TRepo>();
            repoSet.Repository = source.Repository;
            if (source is RepositoryOrWhere<TRepo>)
                repoSet.WhereClauses.Add("(" + string.Join(" OR ", source.WhereClauses.ToArray()) + ")");
            else
                repoSet.WhereClauses = source.WhereClauses;
            var priorSet = source as RepositorySet<TRepo>;
            if (priorSet != null)
                foreach (var clause in priorSet.SetClauses)
                    repoSet.SetClauses.Add(clause);
            return repoSet;
        }

        /// <summary>
        /// The raw assignment text goes in unquoted, for example Count = Count + 1.
        /// </summary>
        public static RepositorySet<TRepo> Set<TRepo>(this RepositoryWhere<TRepo> source, string query) where TRepo : IEntry, new()
        {
            var repoSet = NewSet(source);
            repoSet.SetClauses.Add(query);
            return repoSet;
        }

        /// <summary>
        /// Example: Where("Age", 30) holds the single clause Age = '30'.
        /// </summary>
        public static RepositoryWhere<TRepo> Where<TRepo, TArg>(this DatabaseRepository<TRepo> source, string propertyName, TArg propertyValue) where TRepo : IEntry, new()
        {
            return new RepositoryWhere<TRepo>
            {
                Repository = source,
                WhereClauses = { string.Format("{0} = '{1}'", propertyName, propertyValue?.ToString().Replace("'", "''")) }
            };
        }

        /// <summary>
        /// The whole query object becomes one unquoted clause through ToString, so a null query
        /// throws at that call.
        /// </summary>
        public static RepositoryWhere<TRepo> Where<TRepo, TArg>(this DatabaseRepository<TRepo> source, TArg query) where TRepo : IEntry, new()
        {
            return new RepositoryWhere<TRepo>
            {
                Repository = source,
                WhereClauses = { query.ToString() }
            };
        }

        /// <summary>
        /// Unless the source is an OR chain, the new object holds the same list instance as the source. Adding here also changes the
        /// clauses seen by the original RepositoryWhere.
        /// </summary>
        public static RepositoryAndWhere<TRepo> AndWhere<TRepo, TArg>(this RepositoryWhere<TRepo> source, string propertyName, TArg propertyValue) where TRepo : IEntry, new()
        {

            var repoAndWhereClause = new RepositoryAndWhere<TRepo>();
            repoAndWhereClause.Repository = source.Repository;
            // Example: an OR chain of A = '1' and B = '2' becomes the single clause (A = '1' OR B
            // = '2') before C = '3' is added, so Select reads (A = '1' OR B = '2') AND C = '3'.
            if (source is RepositoryOrWhere<TRepo>)
                repoAndWhereClause.WhereClauses.Add("(" + string.Join(" OR ", source.WhereClauses.ToArray()) + ")");
            else
                repoAndWhereClause.WhereClauses = source.WhereClauses;
            repoAndWhereClause.WhereClauses.Add(string.Format("{0} = '{1}'", propertyName, propertyValue?.ToString().Replace("'", "''")));

            return repoAndWhereClause;
        }

        /// <summary>
        /// Handles the list the same way as the overload above, but adds the query text unquoted.
        /// </summary>
        public static RepositoryAndWhere<TRepo> AndWhere<TRepo>(this RepositoryWhere<TRepo> source, string query) where TRepo : IEntry, new()
        {

            var repoAndWhereClause = new RepositoryAndWhere<TRepo>();
            repoAndWhereClause.Repository = source.Repository;
            if (source is RepositoryOrWhere<TRepo>)
                repoAndWhereClause.WhereClauses.Add("(" + string.Join(" OR ", source.WhereClauses.ToArray()) + ")");
            else
                repoAndWhereClause.WhereClauses = source.WhereClauses;
            repoAndWhereClause.WhereClauses.Add(query);

            return repoAndWhereClause;
        }



        /// <summary>
        /// Adds to the source's own list and returns the same object, so the receiver changes too.
        /// </summary>
        public static RepositoryAndWhere<TRepo> AndWhere<TRepo>(this RepositoryAndWhere<TRepo> source, string query) where TRepo : IEntry, new()
        {
            source.WhereClauses.Add(query);
            return source;
        }

        public static RepositoryAndWhere<TRepo> AndWhere<TRepo, TArg>(this RepositoryAndWhere<TRepo> source, string propertyName, TArg propertyValue) where TRepo : IEntry, new()
        {
            source.WhereClauses.Add(string.Format("{0} = '{1}'", propertyName, propertyValue?.ToString().Replace("'", "''")));
            return source;
        }

        /// <summary>
        /// An AND chain is grouped first, so Where A, AndWhere B, OrWhere C reads (A AND B) OR C. A
        /// plain RepositoryWhere instead shares its list, which is then extended in place.
        /// </summary>
        public static RepositoryOrWhere<TRepo> OrWhere<TRepo, TArg>(this RepositoryWhere<TRepo> source, string propertyName, TArg propertyValue) where TRepo : IEntry, new()
        {
            var repoOrWhereCluse = new RepositoryOrWhere<TRepo>();
            repoOrWhereCluse.Repository = source.Repository;
            if (source is RepositoryAndWhere<TRepo>)
                repoOrWhereCluse.WhereClauses.Add("(" + string.Join(" AND ", source.WhereClauses.ToArray()) + ")");
            else
                repoOrWhereCluse.WhereClauses = source.WhereClauses;
            repoOrWhereCluse.WhereClauses.Add(string.Format("{0} = '{1}'", propertyName, propertyValue?.ToString().Replace("'", "''")));
            return repoOrWhereCluse;
        }


        /// <summary>
        /// Extends the OR chain in place and returns it.
        /// </summary>
        public static RepositoryOrWhere<TRepo> OrWhere<TRepo, TArg>(this RepositoryOrWhere<TRepo> source, string propertyName, TArg propertyValue) where TRepo : IEntry, new()
        {

            source.WhereClauses.Add(string.Format("{0} = '{1}'", propertyName, propertyValue?.ToString().Replace("'", "''")));
            return source;
        }


    }
}
