/*
 * Byte-backed enum whose only member, None, is the default value 0.
 */
namespace gardenor.lims.adminpanel.Enums;

public enum ObligatorinessEnum : byte
{
    None = 0,
}
