/*
 * Caches any serializable object as a byte blob in the Cache table, on top of the SQL repository
 * base class. AddItemToCache serializes the object with BinaryFormatter and inserts a CacheItem
 * row. The Get methods select rows by ID and deserialize each Data blob, and the Delete methods
 * remove rows. Each query puts the ID in single quotes with embedded quotes doubled, and the like
 * variants surround it with % so that any ID containing the text matches.
 */
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.DataRepository.Cache
{
    public class DbCache : DatabaseRepository<CacheItem>
    {
        private readonly ITable _table;

        /// <summary>
        /// The Cache table is created here so that every later insert and query finds it.
        /// </summary>
        public DbCache() : base(testMode: true)
        {
            _table = new CacheTable();
            CreateTables(new List<ITable> { _table });
        }

        public bool AddItemToCache(string id, object objecToCache)
        {
            byte[] byteObjectToCache;
            using (MemoryStream memoryStream = new())
            {
                System.Runtime.Serialization.IFormatter binaryFormatter =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, objecToCache);
                // ToArray copies the whole buffer, so the stream can be disposed before the row is
                // inserted.
                byteObjectToCache = memoryStream.ToArray();
            }

            CacheItem cacheItem = new() { ID = id, Data = byteObjectToCache };

            return InsertValue(_table.Name, cacheItem.GetProperties());
        }

        public List<object> GetCacheItems(string id)
        {
            // An ID such as a'b is sent as WHERE ID = 'a''b', so the quote stays part of the
            // value.
            List<CacheItem> cacheItems = GetValue(_table, "SELECT * FROM " + _table.Name + " WHERE ID = '" + id?.Replace("'", "''") + "'");

            List<object> items = new();
            foreach (var cItem in cacheItems)
            {
                System.Runtime.Serialization.IFormatter bf =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                try
                {
                    using (MemoryStream stream = new(cItem.Data))
                    {
                        items.Add(bf.Deserialize(stream));
                    }
                }
                catch (Exception)
                {
                    // A row whose bytes fail to deserialize is left out, so the result can be
                    // shorter than the number of matching rows.
                    continue;
                }
            }
            return items;
        }

        public List<object> GetCacheItemsLike(string id)
        {
            List<CacheItem> cacheItems = GetValue(_table, "SELECT * FROM " + _table.Name + " WHERE ID like '%" + id?.Replace("'", "''") + "%'");

            List<object> items = new();
            foreach (var cItem in cacheItems)
            {
                System.Runtime.Serialization.IFormatter bf =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                try
                {
                    using (MemoryStream stream = new(cItem.Data))
                    {
                        // The result alternates ID and object, so two matching rows give [id1,
                        // obj1, id2, obj2]; a deserialization failure ends the whole call with
                        // that exception.
                        items.Add(cItem.ID);
                        items.Add(bf.Deserialize(stream));
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return items;
        }

        public void DeleteCacheItems(string id)
        {
            try
            {
                // A failing DELETE is caught and ignored, so the caller gets no sign of whether
                // any rows were removed.
                ExecuteNonResultQuery("DELETE FROM " + _table.Name + " WHERE ID = '" + id?.Replace("'", "''") + "'");
            }
            catch (Exception)
            {
                // CacheItem delete failed
            }
        }

        public void DeleteCacheItemsLike(string id)
        {
            try
            {
                // A null id puts nothing between the wildcards, so the pattern '%%' matches every
                // non-null ID and all those rows are deleted.
                ExecuteNonResultQuery("DELETE FROM " + _table.Name + " WHERE ID like '%" + id?.Replace("'", "''") + "%'");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
