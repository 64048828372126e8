/*
 * Gives CRUD access to a password-protected LiteDB file through one mutable LiteDbBuilder. Each
 * method opens a new LiteDatabase from the builder's current connection string, runs one
 * collection operation and disposes it before returning, so no connection stays open between
 * calls. The dbName constructor places the file in the local app data folder and sets a password
 * and shared mode. It then calls RebuildDb, which clears the password on the builder, tries to
 * rebuild an unprotected file with that password, and puts the password back. Each public method
 * catches and logs exceptions, and those with results return false, zero, default or an empty
 * sequence.
 */
using LiteDB;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Utilities;
using System.IO;
using System.Text;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Core.Model.DataRepository.LiteDB
{
    /// <summary>
    /// Interface to LiteDB with basic CRUD operations
    /// </summary>
    public class LiteDbRespository : ILiteDatabase
    {
        /// <summary>
        /// Shared by every method: its filename, password and shared flag at call time decide the
        /// connection each operation opens, and RebuildDb changes its password in place.
        /// </summary>
        private readonly LiteDbBuilder _liteDbBuilder;

        /// <summary>
        /// Initializes the LiteDB instance with the Filename, Password as string and enables the SharedDB by default for Access by multiple objects.
        /// </summary>
        /// <param name="dbName"> Filename based on the usage i.,e. for preview / Enhanced </param>
        public LiteDbRespository(string dbName)
        {
            var dbPath = string.Empty;
            var appDataStorage = OCCCommonStore.LocalAppDataPath;
            // The folder must exist before LiteDB can create the database file inside it.
            if (!Directory.Exists(appDataStorage))
            {
                Directory.CreateDirectory(appDataStorage);
            }

            dbPath = Path.Combine(appDataStorage, dbName);

            CryptUtil crypt = new CryptUtil();
            _liteDbBuilder = new LiteDbBuilder()
                   .WithFileName(dbPath)
                   .WithPassword(Encoding.UTF8.GetString(crypt.GetDecrypt16bitKey()))
                   .IsSharedDB(true); //Sets sharedDb connection for enabling multi tasking                             
            //Assigns empty property to the DB as empty before removing the password property. This step is explicitely used for rebuilding DB.                
            //At any circumstance DB should not be kept in no password protection. Hence using the try catch blocks to arrange for rebuilding the DB.            
            RebuildDb(Encoding.UTF8.GetString(crypt.GetDecrypt16bitKey()));
        }

        /// <summary>
        /// Runs once from the dbName constructor after the builder is configured, and it ends with
        /// the builder holding newPwd whatever happens inside.
        /// </summary>
        private void RebuildDb(string newPwd)
        {
            try
            {
                // The connection string here carries no password, so an unprotected file opens
                // and is rebuilt with newPwd.
                using (var db = new LiteDatabase(_liteDbBuilder.WithPassword(null).BuildConnection()))
                {
                    // Rebuilding with a Password option rewrites the file so that it is protected
                    // by that password.
                    var options = new global::LiteDB.Engine.RebuildOptions();
                    options.Password = newPwd;
                    db.Rebuild(options);
                }
            }
            catch (LiteException)
            {
                // Any LiteException counts as an expected outcome: it is logged at info level, not
                // as an error, and the constructor carries on.
                this.LogInfo("Enhanced DB password applied!", nameof(RebuildDb));
            }
            catch (Exception ex)
            {
                // Other exceptions are logged as errors but not rethrown, so construction still
                // completes.
                this.LogError($"Error occured during db operation: {ex}", nameof(RebuildDb));
            }
            finally
            {
                // Puts back the password that WithPassword(null) cleared, on every path; without
                // this step every later call would connect with no password.
                _liteDbBuilder.WithPassword(newPwd).BuildConnection();
            }
        }

        /// <summary>
        /// Uses the caller's builder as it is, with no folder creation or RebuildDb. Because the
        /// builder is held by reference, later changes the caller makes to it affect every
        /// following call.
        /// </summary>
        public LiteDbRespository(LiteDbBuilder liteDbBuilder)
        {
            _liteDbBuilder = liteDbBuilder;
        }

        /// <summary>
        /// Nothing to release, since each method opens and disposes its own LiteDatabase.
        /// </summary>
        public void Dispose()
        {

        }

        #region Public Methods
        /// <summary>
        /// Writes to BsonMapper.Global, so the id mapping for T applies across the whole process,
        /// not only to this instance. Register it before documents of T are stored or read so that
        /// they use it.
        /// </summary>
        public void SetObjectKey<T, K>(Expression<Func<T, K>> id)
        {
            try
            {
                // Map the document id to the given property
                var mapper = BsonMapper.Global;
                mapper.Entity<T>().Id(id);
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(SetObjectKey));
            }
        }

        /// <summary>
        /// Also global: the selected property is then stored as a reference to a document in
        /// toCollection, and it is loaded only by the overloads that call Include with a dbRef.
        /// </summary>
        public void AddCollectionReference<T, K>(Expression<Func<T, K>> keySelector, string toCollection)
        {
            try
            {
                var mapper = BsonMapper.Global;

                mapper.Entity<T>().DbRef(keySelector, toCollection);
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(AddCollectionReference));
            }
        }

        #region Index Methods
        /// <summary>
        /// EnsureIndex returns true when it creates the index and false when the index already
        /// exists; false also comes back after a logged exception.
        /// </summary>
        public bool CreateIndex<T, K>(string collectionName, Expression<Func<T, K>> keySelector)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    return collection.EnsureIndex(keySelector);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(CreateIndex));
                return false;
            }
        }

        /// <summary>
        /// Same as the overload above, except the index is called indexName instead of a name
        /// LiteDB derives from the expression.
        /// </summary>
        public bool CreateIndex<T, K>(string indexName, string collectionName, Expression<Func<T, K>> keySelector)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    return collection.EnsureIndex(indexName, keySelector);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(CreateIndex));
                return false;
            }
        }
        #endregion


        #region Select Methods

        public T GetValue<T>(string collectionName, Expression<Func<T, bool>> predicate)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // FindOne gives the first match or default(T) when nothing matches. Because an
                    // exception also yields default(T), null alone cannot tell a missing document
                    // from a failed read.
                    return collection.FindOne(predicate);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(GetValue));
                return default(T);
            }

        }

        public T GetValue<T, K>(string collectionName, Expression<Func<T, bool>> predicate, Expression<Func<T, K>> dbRef)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // Include loads the referenced document into the result; without it a DbRef
                    // property holds only the referenced id.
                    return collection.Include(dbRef).FindOne(predicate);
                }
            }
            catch (Exception ex)
            {

                this.LogError($"{ ex }", nameof(GetValue));
                return default(T);
            }
        }


        public IEnumerable<T> GetValues<T>(string collection)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var info = db.GetCollection<T>(collection);
                    // ToList runs the query while the database is still open; a lazy FindAll
                    // sequence would be read only after the using block disposed it.
                    return info.FindAll().ToList();
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(GetValues));
                // An empty sequence comes back both for an empty collection and after a logged
                // failure.
                return Enumerable.Empty<T>();
            }
        }

        public IEnumerable<T> GetValues<T, K>(string collectionName, Expression<Func<T, K>> dbRef)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var info = db.GetCollection<T>(collectionName);
                    return info.Include(dbRef).FindAll().ToList();
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(GetValues));
                return Enumerable.Empty<T>();
            }
        }

        public IEnumerable<T> GetValues<T>(string collectionName, Expression<Func<T, bool>> expression)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var info = db.GetCollection<T>(collectionName);
                    return info.Find(expression).ToList();
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(GetValues));
                return Enumerable.Empty<T>();
            }
        }

        public IEnumerable<T> GetValues<T, K>(string collectionName, Expression<Func<T, bool>> expression, Expression<Func<T, K>> dbRef)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    // Include is applied before Find, so every matching document has its reference
                    // loaded, and ToList again reads before disposal.
                    var collection = db.GetCollection<T>(collectionName).Include(dbRef);
                    return collection.Find(expression).ToList();
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(GetValues));
                return Enumerable.Empty<T>();
            }
        }

        #endregion

        #region Insert Methods

        public bool Insert<T>(string collectionName, T entity)
        {
            // Stays false when the insert throws, because the exception is only logged.
            bool insertResult = false;
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    insertResult = collection.Insert(entity) > 0;
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(Insert));
            }

            return insertResult;
        }

        public int Insert<T>(string collectionName, IEnumerable<T> entities)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // Returns how many documents were inserted, or zero after a logged failure.
                    return collection.Insert(entities);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(Insert));
                return 0;
            }
        }

        #endregion

        #region Update Methods
        public bool Update<T>(string collectionName, T entity)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // False when no document has the entity's id, as well as after a logged
                    // failure.
                    return collection.Update(entity);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(Update));
                return false;
            }
        }

        public int Update<T>(string collectionName, IEnumerable<T> entities)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // Counts only the entities that matched an existing id and were updated.
                    return collection.Update(entities);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(Update));
                return 0;
            }
        }

        public int Update<T>(string collectionName, Expression<Func<T, T>> expression, Expression<Func<T, bool>> predicate)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // The expression builds each new document from the old one, as in x => new T {
                    // ... }, for every document matching predicate; the count of updated documents
                    // is returned.
                    return collection.UpdateMany(expression, predicate);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(Update));
                return 0;
            }

        }
        public bool UpdateOrInsert<T>(string collectionName, T entity)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // Upsert returns true when it inserted and false when it updated an existing
                    // document, so false here is not by itself a failure.
                    return collection.Upsert(entity);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(UpdateOrInsert));
                return false;
            }
        }

        public int UpdateOrInsert<T>(string collectionName, IEnumerable<T> entities)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // Only inserted documents are counted, so a batch that updates existing
                    // documents only returns 0.
                    return collection.Upsert(entities);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(UpdateOrInsert));
                return 0;
            }
        }

        #endregion

        #region Delete Methods

        public bool DeleteItem<T>(string collectionName, T doc)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // The entity is mapped with the global mapper only to read its _id, which
                    // follows any SetObjectKey mapping; that id alone selects the document to
                    // delete.
                    BsonDocument bson = BsonMapper.Global.ToDocument(doc);
                    return collection.Delete(bson["_id"]);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(DeleteItem));
                return false;
            }

        }

        public int DeleteItems<T>(string collectionName, Expression<Func<T, bool>> expression)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // Returns the number of documents the predicate removed.
                    return collection.DeleteMany(expression);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(DeleteItems));
                return 0;
            }
        }

        public int DeleteItems<T>(string collectionName)
        {
            try
            {
                using (var db = new LiteDatabase(_liteDbBuilder.BuildConnection()))
                {
                    var collection = db.GetCollection<T>(collectionName);
                    // Removes every document but keeps the collection, and returns how many
                    // documents were removed.
                    return collection.DeleteAll();
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{ ex }", nameof(DeleteItems));
                return 0;
            }
        }

        #endregion

        #endregion
    }
}
