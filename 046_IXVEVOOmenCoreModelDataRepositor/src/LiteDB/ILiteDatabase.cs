/*
 * Declares the LiteDB operations that LiteDbRespository implements. These cover global mapper
 * setup, index creation, and select, insert, update, upsert and delete calls that each name their
 * target collection. Overloads taking a dbRef expression also load documents referenced from other
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace IXVEVO.Omen.Core.Model.DataRepository.LiteDB
{
    /// <summary>
    /// Abstraction over LiteDB operations
    /// </summary>
    public interface ILiteDatabase : IDisposable
    {
        /// <summary>
        /// Chooses which property of T is the document id; DeleteItem in LiteDbRespository reads
        /// that id back through the same global mapper.
        /// </summary>
        void SetObjectKey<T, K>(Expression<Func<T, K>> Id);
        /// <summary>
        /// A property marked here is stored as a reference into toCollection, and reads fill it in
        /// only through the dbRef overloads.
        /// </summary>
        void AddCollectionReference<T, K>(Expression<Func<T, K>> keySelector, string toCollection);

        #region Index Methods
        bool CreateIndex<T, K>(string collectionName, Expression<Func<T, K>> keySelector);

        bool CreateIndex<T, K>(string indexName, string collectionName, Expression<Func<T, K>> keySelector);
        #endregion


        #region Select Methods

        T GetValue<T>(string collection, Expression<Func<T, bool>> expression);

        T GetValue<T, K>(string collection, Expression<Func<T, bool>> expression, Expression<Func<T, K>> dbRef);

        IEnumerable<T> GetValues<T>(string collection);

        IEnumerable<T> GetValues<T, K>(string collectionName, Expression<Func<T, K>> dbRef);

        IEnumerable<T> GetValues<T>(string collection, Expression<Func<T, bool>> expression);

        IEnumerable<T> GetValues<T, K>(string collection, Expression<Func<T, bool>> expression, Expression<Func<T, K>> dbRef);

        #endregion

        #region Insert Methods

        bool Insert<T>(string collection, T entity);

        int Insert<T>(string collectionName, IEnumerable<T> entities);

        #endregion

        #region Update Methods

        bool Update<T>(string collectionName, T entity);

        int Update<T>(string collectionName, IEnumerable<T> entities);

        int Update<T>(string collectionName, Expression<Func<T, T>> expression, Expression<Func<T, bool>> predicate);
        
        /// <summary>
        /// In LiteDbRespository the result is Upsert's own: true for an insert and false for an
        /// update, so false alone does not mean failure.
        /// </summary>
        bool UpdateOrInsert<T>(string collectionName, T entity);

        int UpdateOrInsert<T>(string collectionName, IEnumerable<T> entities);

        #endregion

        #region Delete Methods

        bool DeleteItem<T>(string collection, T entity);

        int DeleteItems<T>(string collectionName, Expression<Func<T, bool>> expression);

        int DeleteItems<T>(string collectionName);

        #endregion
    }
}
