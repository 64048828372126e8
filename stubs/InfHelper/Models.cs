// Stands in for the InfHelper.Models types (InfHelper package): InfData -> Category -> Key -> KeyValue.
using System;
using System.Collections.Generic;
using System.Linq;

namespace InfHelper.Models
{
    public class InfData
    {
        public List<Category> Categories { get; } = new List<Category>();

        /// <summary>The section with this name (case-insensitive), or null.</summary>
        public Category this[string name] =>
            Categories.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

        internal Category GetOrAdd(string name)
        {
            var category = this[name];
            if (category == null)
            {
                category = new Category { Name = name };
                Categories.Add(category);
            }
            return category;
        }
    }

    public class Category
    {
        public string Name { get; set; }

        public List<Key> Keys { get; } = new List<Key>();

        /// <summary>The first key with this id (case-insensitive), or null.</summary>
        public Key this[string id] =>
            Keys.FirstOrDefault(k => string.Equals(k.Id, id, StringComparison.OrdinalIgnoreCase));
    }

    public class Key
    {
        public string Id { get; set; }

        public List<KeyValue> KeyValues { get; } = new List<KeyValue>();
    }

    public class KeyValue
    {
        public object Value { get; set; }
    }
}
