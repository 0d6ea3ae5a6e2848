using Microsoft.Extensions.Caching.Memory;

namespace VELREVEL.WealthAdvisor.Shared.Services 
{
    /// <summary>
    /// Wraps IMemoryCache to add locking functionality ala LazyCache to convert multiple simultaneous valid data requests into a single call.
    /// Handles the locking for you, and returns an item for the key from the cache if one is available there, otherwise acquires an item and
    /// stores it in the cache, returning an item.
    /// This is an extremely thin wrapper around the functionality we need from LazyCache. It still depends on IMemoryCache,  so when testing
    /// classes that utilize this, you must use the CachingHelper.ClearCacheAsync helper method.
    /// 
    /// NOTE: if the 'after' method that creates your response data is itself creating more cachable responses inside of it (such as a  generating responding 
    /// and and saving cached standard deviation values) you also need to call with LazyThreadSafetyMode.PublicationOnly.  By default .NET Lazy<T> does ExecutionAndPublication
    /// which will deadlock since the inner locks won't release because of the outer locks not releasing.
    /// </summary>
    public interface ILazyCacheWrapper
    {
        Task<T> GetOrCreateAsync<T>(object key, Func<Task<T>> createItem, MemoryCacheEntryOptions options = null, LazyThreadSafetyMode mode = LazyThreadSafetyMode.ExecutionAndPublication);

        void Remove(object key);
    }

    /// <summary>
    /// Implementation of ILazyCacheWrapper on top of IMemoryCache.
    /// </summary>
    public class LazyCacheWrapper : ILazyCacheWrapper
    {
        private readonly IMemoryCache _memoryCache;
        private readonly object _createLock = new();

        public LazyCacheWrapper(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        /// <summary>
        /// Returns item from the cache based on 'key'.  If it doesn't find it, it executes 'createItem' guaranteeing that it
        /// will only make one server call without locking the server and queuing up all calls.  Subsequently additional calls
        /// in the given period of 'options' will make no server calls because now we have a result in the cache.
        /// </summary>
        /// <typeparam name="T">Returned item type</typeparam>
        /// <param name="key">We key off of this only.  Must be unique among methods and params</param>
        /// <param name="createItem">What it executes to create the item if it's not in the cache</param>
        /// <param name="options">The expiration perioid.</param>
        /// <param name="mode">Only use different than default if given instructions per the comments in the class definition above!</param>
        /// <returns>When item is in cache, or created and cached</returns>
        public async Task<T> GetOrCreateAsync<T>(object key,
                                                 Func<Task<T>> createItem,
                                                 MemoryCacheEntryOptions options = null,
                                                 LazyThreadSafetyMode mode = LazyThreadSafetyMode.ExecutionAndPublication)
        {
            // A null key or factory throws before the cache is touched.
            if (key == null)
                throw new ArgumentNullException("key");
            if (createItem == null)
                throw new ArgumentNullException("createItem");

            // Caching the Lazy rather than the result lets concurrent callers share one pending
            // task; the lock makes the miss and the Set one step, so two callers cannot both miss.
            // An entry of another type under the same key counts as a miss and is overwritten.
            Lazy<Task<T>> lazy;
            lock (_createLock)
            {
                if (!_memoryCache.TryGetValue(key, out lazy))
                {
                    // A faulted task or thrown exception is cached too, so callers get the same
                    // failure until expiry or Remove.
                    lazy = new Lazy<Task<T>>(createItem, mode);
                    // Without options the entry expires five seconds after being set: created at
                    // t=0, it is rebuilt by the first call after t=5s.
                    _memoryCache.Set(key, lazy, options ?? new MemoryCacheEntryOptions().SetAbsoluteExpiration(TimeSpan.FromSeconds(5)));
                }
            }

            // The cached Lazy<Task<T>> guarantees the item is created only once; awaiting its value unwraps the result.
            // see https://github.com/alastairtree/LazyCache/issues/87  (and 53)  "Item is either not found or not an instance of this type"
            return await lazy.Value;
        }

        /// <summary>
        /// Drops the entry so that the next GetOrCreateAsync call runs createItem again.
        /// </summary>
        public void Remove(object key)
        {
            _memoryCache.Remove(key);
        }
    }
}
