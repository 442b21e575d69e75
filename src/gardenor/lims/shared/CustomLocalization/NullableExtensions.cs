namespace gardenor.lims.shared.CustomLocalization;

public static class NullableExtensions
{
    /// <summary>
    /// True when a nullable value (an enum filter, say) is not given.
    /// </summary>
    public static bool IsNullOrWhiteSpace<T>(this T? value) where T : struct => !value.HasValue;
}
