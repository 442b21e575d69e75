// Stand-in for the entity, aggregate and audit bases of the ABP packages Volo.Abp.Ddd.Domain and
// Volo.Abp.Auditing.Contracts, which no registry serves. Written from the callers in src/.
using Volo.Abp.Auditing;
using Volo.Abp.Data;

namespace Volo.Abp.Auditing
{
    public interface IHasCreationTime { DateTime CreationTime { get; } }
    public interface IMayHaveCreator { Guid? CreatorId { get; } }
    public interface IHasModificationTime { DateTime? LastModificationTime { get; } }
    public interface IHasEntityVersion { int EntityVersion { get; } }
}

namespace Volo.Abp.Domain.Entities
{
    public interface IEntity { object[] GetKeys(); }
    public interface IEntity<TKey> : IEntity { TKey Id { get; } }

    public abstract class Entity : IEntity
    {
        public abstract object[] GetKeys();
        public override string ToString() => $"[ENTITY: {GetType().Name}] Keys = {string.Join(", ", GetKeys())}";
    }

    public abstract class Entity<TKey> : Entity, IEntity<TKey>
    {
        public virtual TKey Id { get; protected set; }
        protected Entity() { }
        protected Entity(TKey id) { Id = id; }
        public override object[] GetKeys() => [Id];
    }

    /// <summary>
    /// ABP's AggregateRoot also carries a ConcurrencyStamp and collects local and distributed
    /// events, while this one adds only ExtraProperties.
    /// </summary>
    public abstract class AggregateRoot<TKey> : Entity<TKey>, IHasExtraProperties
    {
        public virtual ExtraPropertyDictionary ExtraProperties { get; protected set; } = new();
        protected AggregateRoot() { }
        protected AggregateRoot(TKey id) : base(id) { }
    }

    public class EntityNotFoundException : AbpException
    {
        /// <summary>
        /// Unlike ABP's, this exception keeps no EntityType or Id property, so both appear only in
        /// the message.
        /// </summary>
        public EntityNotFoundException(Type entityType, object id = null)
            : base(id == null
                ? $"There is no such an entity given id. Entity type: {entityType.FullName}"
                : $"There is no such an entity. Entity type: {entityType.FullName}, id: {id}")
        {
        }
    }
}

namespace Volo.Abp.Domain.Entities.Auditing
{
    public abstract class FullAuditedEntity<TKey> : Entity<TKey>, IHasCreationTime, IMayHaveCreator, IHasModificationTime, ISoftDelete
    {
        public virtual DateTime CreationTime { get; protected set; }
        public virtual Guid? CreatorId { get; protected set; }
        public virtual DateTime? LastModificationTime { get; set; }
        public virtual Guid? LastModifierId { get; set; }
        public virtual bool IsDeleted { get; set; }
        public virtual Guid? DeleterId { get; set; }
        public virtual DateTime? DeletionTime { get; set; }
        protected FullAuditedEntity() { }
        protected FullAuditedEntity(TKey id) : base(id) { }
    }

    public abstract class FullAuditedAggregateRoot<TKey> : AggregateRoot<TKey>, IHasCreationTime, IMayHaveCreator, IHasModificationTime, ISoftDelete
    {
        public virtual DateTime CreationTime { get; protected set; }
        public virtual Guid? CreatorId { get; protected set; }
        public virtual DateTime? LastModificationTime { get; set; }
        public virtual Guid? LastModifierId { get; set; }
        public virtual bool IsDeleted { get; set; }
        public virtual Guid? DeleterId { get; set; }
        public virtual DateTime? DeletionTime { get; set; }
        protected FullAuditedAggregateRoot() { }
        protected FullAuditedAggregateRoot(TKey id) : base(id) { }
    }
}
