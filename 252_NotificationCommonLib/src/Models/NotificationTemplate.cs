using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace NotificationCommonLib.Models
{
    /// <summary>
    /// Message template for a category and subcategory. DefaultActions is kept as JSON in its
    /// column.
    /// </summary>
    [Serializable]
    public class NotificationTemplate : IEntry
    {
        public string ID { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;
        public string SubCategory { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public NotificationTemplateDefaultActions DefaultActions { get; set; }

        public Dictionary<string, object> GetProperties()
        {
            return new Dictionary<string, object>
            {
                { nameof(ID), ID },
                { nameof(Category), Category },
                { nameof(SubCategory), SubCategory },
                { nameof(Title), Title },
                { nameof(Description), Description },
                { nameof(DefaultActions), JsonConvert.SerializeObject(DefaultActions) }
            };
        }

        public void SetProperty(string propertyName, string value)
        {
            switch (propertyName)
            {
                case nameof(ID): ID = value; break;
                case nameof(Category): Category = value; break;
                case nameof(SubCategory): SubCategory = value; break;
                case nameof(Title): Title = value; break;
                case nameof(Description): Description = value; break;
                case nameof(DefaultActions): DefaultActions = string.IsNullOrEmpty(value) ? null : JsonConvert.DeserializeObject<NotificationTemplateDefaultActions>(value); break;
            }
        }

        public void SetProperty(string propertyName, int value)
        {
            throw new NotSupportedException();
        }

        public void SetProperty(string propertyName, long value)
        {
            throw new NotSupportedException();
        }

        public void SetProperty(string propertyName, byte[] value)
        {
            throw new NotSupportedException();
        }
    }
}
