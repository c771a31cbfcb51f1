// Stand-in for the host's effect API: the settings dialog's description, kept for a host to show.
using System.Collections.Generic;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.IndirectUI
{
    public enum ControlInfoPropertyNames
    {
        DisplayName,
        Description,
        WindowTitle
    }

    public class ControlInfo
    {
        public ControlInfo(PropertyCollection props)
        {
            Controls = new List<PropertyControlInfo>();
            foreach (Property property in props)
            {
                Controls.Add(new PropertyControlInfo(property));
            }
        }

        // One control for each property, in the collection's order.
        public List<PropertyControlInfo> Controls { get; }

        public PropertyControlInfo FindControlForPropertyName(object propertyName)
        {
            return Controls.Find(c => c.Property.Name == propertyName.ToString());
        }

        public void SetPropertyControlValue(object propertyName, ControlInfoPropertyNames controlPropertyName, object value)
        {
            FindControlForPropertyName(propertyName).ControlValues[controlPropertyName] = value;
        }
    }

    public class PropertyControlInfo
    {
        public PropertyControlInfo(Property property)
        {
            Property = property;
            ControlValues = new Dictionary<ControlInfoPropertyNames, object>();
            ControlValues[ControlInfoPropertyNames.DisplayName] = property.Name;
            ControlValues[ControlInfoPropertyNames.Description] = string.Empty;
            ValueDisplayNames = new Dictionary<object, string>();
        }

        public Property Property { get; }

        public Dictionary<ControlInfoPropertyNames, object> ControlValues { get; }

        // The display names set for a choice property's values.
        public Dictionary<object, string> ValueDisplayNames { get; }

        public void SetValueDisplayName(object value, string displayName)
        {
            ValueDisplayNames[value] = displayName;
        }
    }
}
