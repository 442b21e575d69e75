/*
 * Byte-backed log types numbered from 1, so 0 names no member.
 */
namespace gardenor.lims.adminpanel.Enums;

public enum LogTypeEnum : byte
{
    Successfully = 1,
    DeletedSuccessfully = 2,
    StateInfo = 3,
    InfoLog = 4,
    Grammatical = 5,
    Manual = 6,
    System = 7,
    Trivial = 8,
}
