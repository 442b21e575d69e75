/*
 * Links one question, by id and name, to a service id. Equality compares service id, question id
 * and question name, so the same question under another name counts as a different value.
 */
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Service;
public class ServiceQuestionsValueObject : ValueObject
{
  public Guid ServiceId { get; internal set; }

  public Guid QuestionId { get; internal set; }

  public string QuestionName { get; internal set; }

  private ServiceQuestionsValueObject() { }

  public static ServiceQuestionsValueObject Create(Guid serviceId, Guid questionId, string questionName)
  {
    return new ServiceQuestionsValueObject
    {
      ServiceId = serviceId,
      QuestionId = questionId,
      QuestionName = questionName,
    };
  }

  protected override IEnumerable<object> GetAtomicValues()
  {
    yield return this.ServiceId;
    yield return this.QuestionId;
    yield return this.QuestionName;
  }
}
