/*
 * Filter for Glab user queries; it has no fields, so it sets no condition.
 */
namespace gardenor.lims.adminpanel.Args.GlabUserArgs;

public class GlabUserCreateFilteredQueryArgs
{
}
