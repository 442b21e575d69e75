/*
 * Represents a tenant-scoped announcement with title, description, content, image path, an active
 * flag and extra properties. The public constructor sends every value through the setters, so
 * creation and later edits apply the same checks. Title and Content must be non-blank, while
 * Description and ImagePath accept any value, including null.
 */
using Volo.Abp;
using Volo.Abp.Data;

namespace gardenor.lims.adminpanel.Announcement;

public class AnnouncementEntity: FullAuditedAggregateRoot<Guid>,IMultiTenant,IHasExtraProperties
{
    /// <summary>
    /// Unlike the other properties, TenantId has a public setter.
    /// </summary>
    public Guid? TenantId { get; set; }
    public string Title { get; private set; }
    public string Description { get; private set; }
    public string Content { get; private set; }
    public string ImagePath { get; private set; }
    public bool Active { get; private set; }

    private AnnouncementEntity()
    {
    }
    public AnnouncementEntity(Guid id, string title,string desciption,string content,string imagePath,bool active) : base(id)
    {
        SetTitle(title);
        SetDescription(desciption);
        SetContent(content);
        SetImagePath(imagePath);
        SetActive(active);
    }

    public void SetContent(string content)
    {
        // Throws for null, empty or whitespace content before assigning, so a rejected call leaves
        // the previous Content intact.
        Check.NotNullOrWhiteSpace(content, nameof(content));
        Content = content;
    }

    public void SetActive(bool active)
    {
        Active = active;
    }

    public void SetImagePath(string imagePath)
    {
        ImagePath = imagePath;
    }

    public void SetDescription(string desciption)
    {
        Description = desciption;
    }

    public void SetTitle(string title)
    {
        Check.NotNullOrWhiteSpace(title, nameof(title));
        Title = title;
    }
}
