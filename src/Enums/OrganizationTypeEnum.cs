/*
 * Byte-backed enum with no named members; any value must be cast.
 */
namespace gardenor.lims.adminpanel.Enums;

public enum OrganizationTypeEnum : byte
{
}
