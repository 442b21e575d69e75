/*
 * Byte-backed enum with one member at 1; the default 0 names none.
 */
namespace gardenor.lims.adminpanel.Enums;

public enum PaymentTypeEnum : byte
{
    Credit = 1,
}
