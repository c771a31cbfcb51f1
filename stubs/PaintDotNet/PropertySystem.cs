// Stand-in for the host's effect API: the properties that an effect's settings are made of.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PaintDotNet.PropertySystem
{
    /// <summary>
    /// Property here is concrete and untyped; in Paint.NET it is abstract, with typed values
    /// supplied by its generic subclasses.
    /// </summary>
    public class Property
    {
        private object value;

        public Property(object name, object defaultValue)
        {
            Name = name.ToString();
            DefaultValue = defaultValue;
            value = defaultValue;
        }

        public string Name { get; }

        public object DefaultValue { get; }

        public object Value
        {
            get { return value; }
            set
            {
                if (value == null || value.GetType() != DefaultValue.GetType()) throw new ArgumentException("Wrong type", Name);
                Validate(value);
                this.value = value;
            }
        }

        // Throws for a value of the right type that the property does not take.
        protected virtual void Validate(object newValue)
        {
        }
    }

    public class Int32Property : Property
    {
        public Int32Property(object name, int defaultValue, int minValue, int maxValue)
            : base(name, defaultValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public int MinValue { get; }

        public int MaxValue { get; }

        public new int Value
        {
            get { return (int)base.Value; }
            set { base.Value = value; }
        }

        protected override void Validate(object newValue)
        {
            if ((int)newValue < MinValue || (int)newValue > MaxValue) throw new ArgumentOutOfRangeException(Name);
        }
    }

    public class BooleanProperty : Property
    {
        public BooleanProperty(object name, bool defaultValue)
            : base(name, defaultValue)
        {
        }

        public new bool Value
        {
            get { return (bool)base.Value; }
            set { base.Value = value; }
        }
    }

    public class StaticListChoiceProperty : Property
    {
        public StaticListChoiceProperty(object name, object[] valueChoices, object defaultValue)
            : base(name, defaultValue)
        {
            ValueChoices = valueChoices;
        }

        public object[] ValueChoices { get; }

        // The choices are the enum's members, and the Value is one of them. Nothing here is
        // read-only.
        public static StaticListChoiceProperty CreateForEnum<TEnum>(object name, TEnum defaultValue, bool readOnly)
            where TEnum : struct
        {
            return new StaticListChoiceProperty(name, new ArrayList(Enum.GetValues(typeof(TEnum))).ToArray(), defaultValue);
        }

        protected override void Validate(object newValue)
        {
            if (Array.IndexOf(ValueChoices, newValue) < 0) throw new ArgumentOutOfRangeException(Name);
        }
    }

    public class PropertyCollection : List<Property>
    {
        public PropertyCollection(IEnumerable<Property> properties)
            : base(properties)
        {
        }

        // The property with that name, or null.
        public Property this[object name]
        {
            get { return Find(p => p.Name == name.ToString()); }
        }
    }
}
