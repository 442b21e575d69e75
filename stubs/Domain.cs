// Stand-in for the ABP package Volo.Abp.Ddd.Domain, which no registry serves: the repository
// interfaces that src/ calls, and the domain service base whose CurrentTenant and Logger come from
// the container.
using System.Linq.Expressions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity> where TEntity : class, IEntity
    {
        Task<IQueryable<TEntity>> GetQueryableAsync();
        Task<List<TEntity>> GetListAsync(bool includeDetails = false, CancellationToken cancellationToken = default);
        Task<long> GetCountAsync(CancellationToken cancellationToken = default);
        Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default);
        Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default);
        Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);
        Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);
        Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);
        Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);
        Task DeleteAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);
        Task DeleteManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);
    }

    public interface IRepository<TEntity, TKey> : IRepository<TEntity> where TEntity : class, IEntity<TKey>
    {
        Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default);
        Task DeleteAsync(TKey id, bool autoSave = false, CancellationToken cancellationToken = default);
        Task DeleteManyAsync(IEnumerable<TKey> ids, bool autoSave = false, CancellationToken cancellationToken = default);
    }

    /// <summary>The LINQ shortcuts that ABP offers on a repository, run over its queryable.</summary>
    public static class RepositoryAsyncExtensions
    {
        /// <summary>
        /// Unlike ABP, which hands these to its async query executer, these run the query
        /// synchronously over the queryable, and FirstOrDefaultAsync ignores its cancellationToken.
        /// </summary>
        public static async Task<bool> AnyAsync<T>(this IRepository<T> repository, Expression<Func<T, bool>> predicate = null)
            where T : class, IEntity
            => predicate == null ? (await repository.GetQueryableAsync()).Any() : (await repository.GetQueryableAsync()).Any(predicate);

        public static async Task<int> CountAsync<T>(this IRepository<T> repository, Expression<Func<T, bool>> predicate = null)
            where T : class, IEntity
            => predicate == null ? (await repository.GetQueryableAsync()).Count() : (await repository.GetQueryableAsync()).Count(predicate);

        public static async Task<T> FirstOrDefaultAsync<T>(this IRepository<T> repository, Expression<Func<T, bool>> predicate = null, CancellationToken cancellationToken = default)
            where T : class, IEntity
            => predicate == null ? (await repository.GetQueryableAsync()).FirstOrDefault() : (await repository.GetQueryableAsync()).FirstOrDefault(predicate);
    }
}

namespace Volo.Abp.Domain.Services
{
    public interface IDomainService : ITransientDependency
    {
    }

    /// <summary>
    /// LazyServiceProvider is set when the container creates the service (AbpDddDomainModule's
    /// registrar does what property injection does in ABP).
    /// </summary>
    public abstract class DomainService : IDomainService
    {
        /// <summary>
        /// ABP's DomainService also exposes GuidGenerator, Clock, LoggerFactory and AsyncExecuter,
        /// and only CurrentTenant and Logger exist here.
        /// </summary>
        public IAbpLazyServiceProvider LazyServiceProvider { get; set; }

        protected ICurrentTenant CurrentTenant => LazyServiceProvider.LazyGetRequiredService<ICurrentTenant>();

        protected ILogger Logger => LazyServiceProvider.LazyGetService<ILogger>(
            provider => provider.GetService<ILoggerFactory>()?.CreateLogger(GetType().FullName) ?? NullLogger.Instance);
    }
}
