// Stand-in for the ABP package Volo.Abp.EntityFrameworkCore, which no registry serves. It hands on
// to EF Core: each insert, update and delete is saved at once (there is no unit of work); an
// IMultiTenant entity takes the current tenant on insert and queries see the current tenant's rows
// only; an ISoftDelete entity is marked deleted and hidden from queries (unless it is in
// HardDeleteEntities); audit fields are set;
// IHasEntityVersion counts up on update; extra properties are stored as JSON.
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Volo.Abp.Auditing;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Users;

namespace Volo.Abp.EntityFrameworkCore;

public abstract class AbpDbContext<TDbContext>(DbContextOptions<TDbContext> options) : DbContext(options)
    where TDbContext : DbContext
{
    public IAbpLazyServiceProvider LazyServiceProvider { get; set; }

    protected Guid? CurrentTenantId => LazyServiceProvider?.LazyGetRequiredService<ICurrentTenant>().Id;

    /// <summary>
    /// ABP reads this from its data filter, so Disable&lt;IMultiTenant&gt;() can switch it off for
    /// a block of code. Here it follows only the IsEnabled setting of AbpMultiTenancyOptions.
    /// </summary>
    protected bool IsMultiTenantFilterEnabled =>
        LazyServiceProvider?.LazyGetRequiredService<IOptions<AbpMultiTenancyOptions>>().Value.IsEnabled == true;

    /// <summary>
    /// Fixed to true, so soft-deleted rows can never be queried. In ABP this comes from the data
    /// filter, and Disable&lt;ISoftDelete&gt;() shows them again.
    /// </summary>
    protected bool IsSoftDeleteFilterEnabled => true;

    /// <summary>ISoftDelete entities to remove for good at the next save (ABP's hard delete).</summary>
    public HashSet<object> HardDeleteEntities { get; } = new(ReferenceEqualityComparer.Instance);

    private static readonly MethodInfo ConfigureBasePropertiesMethod = typeof(AbpDbContext<TDbContext>)
        .GetMethod(nameof(ConfigureBaseProperties), BindingFlags.Instance | BindingFlags.NonPublic);

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        foreach (var entityType in DbSetEntityTypes(GetType()))
        {
            ConfigureBasePropertiesMethod.MakeGenericMethod(entityType).Invoke(this, [modelBuilder]);
        }
    }

    /// <summary>The entity types that a DbContext has a DbSet property of.</summary>
    public static IEnumerable<Type> DbSetEntityTypes(Type dbContextType) => dbContextType.GetProperties()
        .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
        .Select(p => p.PropertyType.GenericTypeArguments[0]);

    protected void ConfigureBaseProperties<TEntity>(ModelBuilder modelBuilder) where TEntity : class
    {
        var builder = modelBuilder.Entity<TEntity>();
        if (typeof(IHasExtraProperties).IsAssignableFrom(typeof(TEntity)))
        {
            builder.Property<ExtraPropertyDictionary>(nameof(IHasExtraProperties.ExtraProperties))
                .HasConversion(
                    d => JsonSerializer.Serialize(d, (JsonSerializerOptions)null),
                    s => JsonSerializer.Deserialize<ExtraPropertyDictionary>(s, (JsonSerializerOptions)null) ?? new ExtraPropertyDictionary(),
                    new ValueComparer<ExtraPropertyDictionary>(
                        (a, b) => JsonSerializer.Serialize(a, (JsonSerializerOptions)null) == JsonSerializer.Serialize(b, (JsonSerializerOptions)null),
                        d => JsonSerializer.Serialize(d, (JsonSerializerOptions)null).GetHashCode(),
                        d => JsonSerializer.Deserialize<ExtraPropertyDictionary>(JsonSerializer.Serialize(d, (JsonSerializerOptions)null), (JsonSerializerOptions)null)));
        }

        var softDelete = typeof(ISoftDelete).IsAssignableFrom(typeof(TEntity));
        var multiTenant = typeof(IMultiTenant).IsAssignableFrom(typeof(TEntity));
        Expression<Func<TEntity, bool>> filter = (softDelete, multiTenant) switch
        {
            (true, true) => e => (!IsSoftDeleteFilterEnabled || !EF.Property<bool>(e, nameof(ISoftDelete.IsDeleted)))
                && (!IsMultiTenantFilterEnabled || EF.Property<Guid?>(e, nameof(IMultiTenant.TenantId)) == CurrentTenantId),
            (true, false) => e => !IsSoftDeleteFilterEnabled || !EF.Property<bool>(e, nameof(ISoftDelete.IsDeleted)),
            (false, true) => e => !IsMultiTenantFilterEnabled || EF.Property<Guid?>(e, nameof(IMultiTenant.TenantId)) == CurrentTenantId,
            _ => null
        };
        if (filter != null)
        {
            builder.HasQueryFilter(filter);
        }
    }

    public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
    {
        // ABP's SaveChangesAsync also publishes entity-change and aggregate domain events and
        // records entity changes for the audit log. This stub only sets the fields in
        // ApplyAbpConcepts.
        ApplyAbpConcepts();
        return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
    }

    protected virtual void ApplyAbpConcepts()
    {
        ChangeTracker.DetectChanges();
        var userId = LazyServiceProvider?.LazyGetService<ICurrentUser>()?.Id;
        // ABP takes this time from IClock, whose Kind option can make it UTC. Here every audit and
        // deletion time is local time.
        var now = DateTime.Now;
        foreach (var entry in ChangeTracker.Entries().Where(e => !e.Metadata.IsOwned()).ToList())
        {
            switch (entry.State)
            {
                case EntityState.Added:
                    if (entry.Entity is IMultiTenant { TenantId: null })
                    {
                        SetIfPresent(entry, nameof(IMultiTenant.TenantId), CurrentTenantId);
                    }
                    SetIfPresent(entry, nameof(IHasCreationTime.CreationTime), now, onlyIfDefault: true);
                    SetIfPresent(entry, nameof(IMayHaveCreator.CreatorId), userId, onlyIfDefault: true);
                    break;
                case EntityState.Modified:
                    SetModified(entry, userId, now);
                    break;
                case EntityState.Deleted when entry.Entity is ISoftDelete && !HardDeleteEntities.Remove(entry.Entity):
                    RestoreOwnedEntries(entry);
                    entry.State = EntityState.Modified;
                    SetIfPresent(entry, nameof(ISoftDelete.IsDeleted), true);
                    SetIfPresent(entry, "DeletionTime", now);
                    SetIfPresent(entry, "DeleterId", userId);
                    SetModified(entry, userId, now);
                    break;
            }
        }
    }

    private static void SetModified(EntityEntry entry, Guid? userId, DateTime now)
    {
        SetIfPresent(entry, nameof(IHasModificationTime.LastModificationTime), now);
        SetIfPresent(entry, "LastModifierId", userId);
        if (entry.Entity is IHasEntityVersion versioned)
        {
            entry.Property(nameof(IHasEntityVersion.EntityVersion)).CurrentValue = versioned.EntityVersion + 1;
        }
    }

    private static void RestoreOwnedEntries(EntityEntry entry)
    {
        foreach (var navigation in entry.Navigations.Where(n => n.Metadata.TargetEntityType.IsOwned()))
        {
            var targets = navigation is CollectionEntry collection
                ? collection.CurrentValue?.Cast<object>() ?? []
                : navigation.CurrentValue == null ? [] : [navigation.CurrentValue];
            foreach (var ownedEntry in targets.Select(t => entry.Context.Entry(t)).Where(e => e.State == EntityState.Deleted))
            {
                RestoreOwnedEntries(ownedEntry);
                ownedEntry.State = EntityState.Unchanged;
            }
        }
    }

    private static void SetIfPresent(EntityEntry entry, string propertyName, object value, bool onlyIfDefault = false)
    {
        var property = entry.Metadata.FindProperty(propertyName);
        if (property == null)
        {
            return;
        }
        var propertyEntry = entry.Property(propertyName);
        if (onlyIfDefault && propertyEntry.CurrentValue != null && !propertyEntry.CurrentValue.Equals(Activator.CreateInstance(property.ClrType)))
        {
            return;
        }
        propertyEntry.CurrentValue = value;
    }
}

public interface IDbContextProvider<TDbContext> where TDbContext : DbContext
{
    Task<TDbContext> GetDbContextAsync();
}

/// <summary>Hands out the DbContext of the caller's scope.</summary>
public class DbContextProvider<TDbContext>(IServiceProvider serviceProvider) : IDbContextProvider<TDbContext>
    where TDbContext : DbContext
{
    public Task<TDbContext> GetDbContextAsync() => Task.FromResult(serviceProvider.GetRequiredService<TDbContext>());
}

public class EfCoreRepository<TDbContext, TEntity, TKey>(IDbContextProvider<TDbContext> dbContextProvider)
    : IRepository<TEntity, TKey>, ITransientDependency
    where TDbContext : DbContext
    where TEntity : class, IEntity<TKey>
{
    protected Task<TDbContext> GetDbContextAsync() => dbContextProvider.GetDbContextAsync();

    protected async Task<DbSet<TEntity>> GetDbSetAsync() => (await GetDbContextAsync()).Set<TEntity>();

    private async Task SaveAsync(CancellationToken cancellationToken)
        => await (await GetDbContextAsync()).SaveChangesAsync(cancellationToken);

    public virtual async Task<IQueryable<TEntity>> GetQueryableAsync() => (await GetDbSetAsync()).AsQueryable();

    /// <summary>
    /// includeDetails is ignored by every method of this repository, unlike ABP's, which queries
    /// through WithDetailsAsync when it is true.
    /// </summary>
    public virtual async Task<List<TEntity>> GetListAsync(bool includeDetails = false, CancellationToken cancellationToken = default)
        => await (await GetDbSetAsync()).ToListAsync(cancellationToken);

    public virtual async Task<long> GetCountAsync(CancellationToken cancellationToken = default)
        => await (await GetDbSetAsync()).LongCountAsync(cancellationToken);

    public virtual async Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default)
        => await (await GetDbSetAsync()).Where(predicate).SingleOrDefaultAsync(cancellationToken);

    public virtual async Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default)
        => await FindAsync(predicate, includeDetails, cancellationToken) ?? throw new EntityNotFoundException(typeof(TEntity));

    public virtual async Task<TEntity> FindAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
        => await (await GetDbSetAsync()).Where(IdEquals(id)).FirstOrDefaultAsync(cancellationToken);

    public virtual async Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
        => await FindAsync(id, includeDetails, cancellationToken) ?? throw new EntityNotFoundException(typeof(TEntity), id);

    public virtual async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        var saved = (await (await GetDbSetAsync()).AddAsync(entity, cancellationToken)).Entity;
        await SaveAsync(cancellationToken);
        return saved;
    }

    /// <summary>Stores all the entities or none: on a failure, as a rolled-back unit of work, none stay added.</summary>
    public virtual async Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        try
        {
            await (await GetDbSetAsync()).AddRangeAsync(entities, cancellationToken);
            await SaveAsync(cancellationToken);
        }
        catch
        {
            // Every other write is saved at once, so the entries still added are this insert's.
            (await GetDbContextAsync()).ChangeTracker.Entries().Where(e => e.State == EntityState.Added).ToList()
                .ForEach(e => e.State = EntityState.Detached);
            throw;
        }
    }

    public virtual async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        var dbContext = await GetDbContextAsync();
        if (dbContext.Entry(entity).State == EntityState.Detached)
        {
            dbContext.Update(entity);
        }
        await SaveAsync(cancellationToken);
        return entity;
    }

    public virtual async Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        var dbContext = await GetDbContextAsync();
        foreach (var entity in entities.Where(e => dbContext.Entry(e).State == EntityState.Detached))
        {
            dbContext.Update(entity);
        }
        await SaveAsync(cancellationToken);
    }

    public virtual async Task DeleteAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        (await GetDbSetAsync()).Remove(entity);
        await SaveAsync(cancellationToken);
    }

    public virtual async Task DeleteManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        (await GetDbSetAsync()).RemoveRange(entities);
        await SaveAsync(cancellationToken);
    }

    public virtual async Task DeleteAsync(TKey id, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        var entity = await FindAsync(id, cancellationToken: cancellationToken);
        if (entity != null)
        {
            await DeleteAsync(entity, autoSave, cancellationToken);
        }
    }

    public virtual async Task DeleteManyAsync(IEnumerable<TKey> ids, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        var idList = ids.ToList();
        var entities = await (await GetDbSetAsync()).Where(e => idList.Contains(e.Id)).ToListAsync(cancellationToken);
        await DeleteManyAsync(entities, autoSave, cancellationToken);
    }

    private static Expression<Func<TEntity, bool>> IdEquals(TKey id)
    {
        var parameter = Expression.Parameter(typeof(TEntity));
        var holder = new { Id = id };
        return Expression.Lambda<Func<TEntity, bool>>(
            Expression.Equal(Expression.Property(parameter, nameof(IEntity<TKey>.Id)),
                Expression.Property(Expression.Constant(holder), nameof(holder.Id))),
            parameter);
    }
}

public class AbpDbContextConfigurationContext(DbContextOptionsBuilder dbContextOptions)
{
    public DbContextOptionsBuilder DbContextOptions { get; } = dbContextOptions;
}

public class AbpDbContextOptions
{
    internal List<Action<AbpDbContextConfigurationContext>> Actions { get; } = new();

    /// <summary>
    /// Each call adds an action, and all of them run in order whenever a context is created. In
    /// ABP, Configure sets the single default action, so a later call replaces an earlier one.
    /// </summary>
    public void Configure(Action<AbpDbContextConfigurationContext> action) => Actions.Add(action);
}

public class AbpDbContextRegistrationOptions
{
    internal bool RegisterDefaultRepositories { get; private set; }
    internal Dictionary<Type, Type> CustomRepositories { get; } = new();

    /// <summary>Registers a repository for every entity that the DbContext has a DbSet of.</summary>
    public AbpDbContextRegistrationOptions AddDefaultRepositories(bool includeAllEntities = false)
    {
        // includeAllEntities is ignored, so every DbSet entity with a key gets a repository. ABP
        // registers only aggregate roots unless includeAllEntities is true.
        RegisterDefaultRepositories = true;
        return this;
    }

    /// <summary>The given repository class serves IRepository of the entity instead of the default one.</summary>
    public AbpDbContextRegistrationOptions AddRepository<TEntity, TRepository>()
    {
        CustomRepositories[typeof(TEntity)] = typeof(TRepository);
        return this;
    }
}

public static class AbpEfCoreServiceCollectionExtensions
{
    public static IServiceCollection AddAbpDbContext<TDbContext>(this IServiceCollection services,
        Action<AbpDbContextRegistrationOptions> optionsBuilder = null)
        where TDbContext : DbContext
    {
        var registration = new AbpDbContextRegistrationOptions();
        optionsBuilder?.Invoke(registration);

        services.AddDbContext<TDbContext>((provider, builder) =>
        {
            foreach (var action in provider.GetRequiredService<IOptions<AbpDbContextOptions>>().Value.Actions)
            {
                action(new AbpDbContextConfigurationContext(builder));
            }
        });
        services.Replace(ServiceDescriptor.Scoped(provider =>
        {
            var dbContext = ActivatorUtilities.CreateInstance<TDbContext>(provider);
            typeof(TDbContext).GetProperty("LazyServiceProvider")?.SetValue(dbContext, provider.GetRequiredService<IAbpLazyServiceProvider>());
            return dbContext;
        }));
        services.TryAddTransient(typeof(IDbContextProvider<>), typeof(DbContextProvider<>));

        foreach (var entityType in AbpDbContext<TDbContext>.DbSetEntityTypes(typeof(TDbContext)))
        {
            var keyType = entityType.GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEntity<>))?.GenericTypeArguments[0];
            // An entity that implements no IEntity<TKey> gets no repository here, while ABP
            // registers IRepository<TEntity> for such entities too.
            if (keyType == null || (!registration.RegisterDefaultRepositories && !registration.CustomRepositories.ContainsKey(entityType)))
            {
                continue;
            }
            var repositoryType = registration.CustomRepositories.GetValueOrDefault(entityType)
                ?? typeof(EfCoreRepository<,,>).MakeGenericType(typeof(TDbContext), entityType, keyType);
            // Only IRepository<> and IRepository<,> are bound. ABP's default repositories also
            // serve IReadOnlyRepository and IBasicRepository.
            services.Replace(ServiceDescriptor.Transient(typeof(IRepository<>).MakeGenericType(entityType), repositoryType));
            services.Replace(ServiceDescriptor.Transient(typeof(IRepository<,>).MakeGenericType(entityType, keyType), repositoryType));
        }
        return services;
    }
}

public class AbpEntityFrameworkCoreModule : AbpModule
{
}
