/*
 * Adds the new user's ids, code and password to the update fields.
 */
namespace gardenor.lims.adminpanel.Args.GlabUserArgs;

public class CreateGlabUserArgs : UpdateGlabUserArgs
{
    public Guid Id { get; set; }
    public Guid UserId { get; set; }
    public string Code { get; set; }
    public string Password { get; set; }
}
