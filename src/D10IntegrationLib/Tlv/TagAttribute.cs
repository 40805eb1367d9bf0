/*
 * Attaches one integer tag number to a property; once per property, and not inherited.
 */
namespace D10IntegrationLib.Tlv {
    using System;
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class TagAttribute : Attribute {
        public int tagNo;
        public TagAttribute(int tagNo) {
            this.tagNo = tagNo;
        }
    }
}
