/*
 * Byte-backed price list log actions numbered 1 to 10; the default 0 names none.
 */
namespace gardenor.lims.adminpanel.Enums;

public enum MainPriceListLogActionEnum : byte
{
    Add = 1,
    Update = 2,
    Edited = 3,
    Delete = 4,
    Activated = 5,
    Deactivated = 6,
    NoteChanged = 7,
    Raise = 8,
    Discount = 9,
    Upload = 10,
}
