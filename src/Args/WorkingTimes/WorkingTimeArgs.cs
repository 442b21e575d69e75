/*
 * One day's opening and closing times, with the day given as a byte.
 */
namespace gardenor.lims.adminpanel.Args.WorkingTimes;

public class WorkingTimeArgs
{
    public byte DayOfWeek { get; set; }
    public TimeSpan Opening { get; set; }
    public TimeSpan Closing { get; set; }
}
