/*
 * Byte-backed enum declaring no members, so values come only from casts.
 */
namespace gardenor.lims.adminpanel.Enums;

public enum DateFormatEnum : byte
{
}
