/*
 * Pairs a question's id with its name for service input.
 */
namespace gardenor.lims.adminpanel.Args.Service;

public class ServiceQuestionArgs
{
    public Guid QuestionId { get; set; }
    public string QuestionName { get; set; }
}
