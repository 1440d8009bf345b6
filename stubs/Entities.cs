// Stand-in for the maker's framework (GALREVAN.Framework.Entities, .Metadata, GALREVAN.Framework.Business):
// the audit fields every entity carries, metadata values kept as JSON in MetadataContent, and the request user.
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;

namespace GALREVAN.Framework.Entities
{
    public class AuditEntity
    {
        public Guid ApplicationId { get; set; }
        public Guid? CreatedByUserId { get; set; }
        public DateTime CreatedOnDate { get; set; }
        public Guid? LastModifiedByUserId { get; set; }
        public DateTime LastModifiedOnDate { get; set; }
    }
}

namespace GALREVAN.Framework.Entities.Metadata
{
    public class MetadataValue
    {
        public string FieldName { get; set; }
        public string FieldValues { get; set; }
    }

    public interface IMetadataContentObjs
    {
        List<MetadataValue> MetadataContentObjs { get; set; }
    }

    public class BaseMetadataContentObjsEntity : AuditEntity, IMetadataContentObjs
    {
        public string MetadataContent { get; set; }

        [NotMapped]
        public List<MetadataValue> MetadataContentObjs
        {
            get => string.IsNullOrEmpty(MetadataContent) ? new List<MetadataValue>() : JsonSerializer.Deserialize<List<MetadataValue>>(MetadataContent);
            set => MetadataContent = value == null ? null : JsonSerializer.Serialize(value);
        }
    }
}

namespace GALREVAN.Framework.Business
{
    public class RequestUser
    {
        public Guid UserId { get; set; }
    }
}
