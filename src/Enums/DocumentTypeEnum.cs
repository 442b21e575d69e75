/*
 * Byte-backed enum with no members; its values only come from casts.
 */
namespace gardenor.lims.adminpanel.Enums;

public enum DocumentTypeEnum : byte
{
}
