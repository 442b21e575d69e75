/*
 * Filter for patient queries; it has no fields, so it sets no condition.
 */
namespace gardenor.lims.adminpanel.Args.PatientArgs;

public class PatientCreateFilteredQueryArgs
{
}
