/*
 * Holds one child service under a parent service as a value, built through the static Create
 * because the constructor is private, with equality decided by its three values.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Service;

public class ServiceChildServiceValueObject : ValueObject
{
    public Guid ParentId { get; internal set; }
    public Guid ServiceId { get; internal set; }
    public string ServiceName { get; internal set; } = null!;
    private ServiceChildServiceValueObject() { }
    public static ServiceChildServiceValueObject Create(Guid parentId, Guid serviceId, string serviceName)
    {
        return new ServiceChildServiceValueObject()
        {
            ParentId = parentId,
            ServiceId = serviceId,
            ServiceName = serviceName,
        };
    }
    /// <summary>
    /// Equality uses parent id, service id and name together, so the same child service under two
    /// different parents gives two unequal values.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return ParentId;
        yield return ServiceId;
        yield return ServiceName;
    }
}
