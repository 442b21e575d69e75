namespace gardenor.lims.EntityExtensions;

public static class NullableExtensions
{
    /// <summary>
    /// True when the value is null; a set value (false, 0, Guid.Empty included) is not empty.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this T? value) where T : struct => !value.HasValue;
}
