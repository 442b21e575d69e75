/*
 * A tenant-scoped, audited refund reason that holds one text. Create builds a new reason with that
 * text. Update overwrites the text on the given instance in place and returns that same instance,
 * not a copy.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.RefundReason;

public class RefundReasonEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string? Text { get; internal set; }

    private RefundReasonEntity(Guid id) : base(id) { }

    public static RefundReasonEntity Create(Guid id, string text)
    {
        return new RefundReasonEntity(id)
        {
            Text = text,
        };
    }
    public static RefundReasonEntity Update(RefundReasonEntity entity, string text)
    {
        entity.Text = text;
        return entity;
    }
}
