namespace gardenor.lims.adminpanel.Enums;

/// <summary>What a replaced list of a plan's services stands for in the plan's log.</summary>
public enum CoveragePlanServiceAction : byte
{
    Insert = 1,
    InsertOrUpdate = 2,
    Update = 3,
}
