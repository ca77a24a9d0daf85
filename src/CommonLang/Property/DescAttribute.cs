using System;

namespace CommonLang.Property
{
    /// <summary>
    /// The text an editor shows for a class or field.
    /// </summary>
    public class DescAttribute : Attribute
    {
        public DescAttribute(string desc)
        {
            Desc = desc;
        }

        public string Desc { get; private set; }
    }
}
