using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.shared.Common;

/// <summary>
/// Options shared across the product's modules.
/// </summary>
public static class Common
{
    public static class DateFormatOptions
    {
        /// <summary>
        /// The date format pattern of each DateFormatEnum member.
        /// </summary>
        public static string GetDateFormat(DateFormatEnum dateFormat) => dateFormat switch
        {
            _ => throw new ArgumentOutOfRangeException(nameof(dateFormat), dateFormat, "No date format is defined for this member.")
        };
    }
}
