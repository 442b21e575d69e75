/*
 * Byte-backed enum whose single member, PRIORITY_1, is 1; the default 0 is unnamed.
 */
namespace gardenor.lims.adminpanel.Enums;

public enum PriorityEnum : byte
{
    PRIORITY_1 = 1,
}
