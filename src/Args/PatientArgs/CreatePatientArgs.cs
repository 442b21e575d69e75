/*
 * Adds a new patient's id and optional user id to the update fields.
 */
namespace gardenor.lims.adminpanel.Args.PatientArgs;

public class CreatePatientArgs : UpdatePatientArgs
{
    public Guid Id { get; set; }
    public Guid? UserId { get; set; }
}
