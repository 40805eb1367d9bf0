/*
 * Pairs a tag number with a mandatory flag; the one-argument constructor sets the flag to true.
 */
using System;


namespace D10IntegrationLib.Defines
{
    public class RequiredMessage
    {
        public int tag;
        public bool isMandatory;

        public RequiredMessage(int _tag)
        {
            tag = _tag;
            isMandatory = true;
        }

        public RequiredMessage(int _tag, bool _isMandatory)
        {
            tag = _tag;
            isMandatory = _isMandatory;
        }

        public override string ToString()
        {
            // The tag prints as uppercase hex, e.g. 0xDFEE0E gives "Tag: DFEE0E IsMandatory:
            // True".
            return String.Format("Tag: {0:X} IsMandatory: {1}", tag, isMandatory);
        }
    }
}
