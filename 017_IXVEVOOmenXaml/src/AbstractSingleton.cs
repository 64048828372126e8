/*
 * Gives each TSingleton subclass one lazily created, shared TInstance.
 */
using System;

namespace IXVEVO.Omen.Xaml
{
    public abstract class AbstractSingleton<TSingleton, TInstance>
        where TSingleton : AbstractSingleton<TSingleton, TInstance>, new()
    {
        /// <summary>
        /// The first Instance read constructs a TSingleton and keeps only the value it wrapped,
        /// discarding the wrapper object.
        /// </summary>
        private static readonly Lazy<TInstance> LazyInstance = new Lazy<TInstance>(() => new TSingleton().InstanceInternal);

        protected AbstractSingleton(TInstance instance) => InstanceInternal = instance;

        public static TInstance Instance => LazyInstance.Value;

        internal TInstance InstanceInternal { get; }
    }
}
