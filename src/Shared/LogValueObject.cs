/*
 * Abstract base for a log entry: creator id and name, action description, creation time and log
 * type. Implementing IHasCreationTime exposes CreationTime through ABP's auditing interface.
 */
using gardenor.lims.adminpanel.Enums;
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Shared;

public abstract class LogValueObject : ValueObject, IHasCreationTime
{
    public Guid CreatorId { get; protected set; }
    public string CreatorName { get; protected set; } = null!;
    public string ActionDescription { get; protected set; } = null!;
    public DateTime CreationTime { get; protected set; }
    public LogTypeEnum LogType { get; protected set; }
}
