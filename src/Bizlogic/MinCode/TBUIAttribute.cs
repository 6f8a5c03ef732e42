using System;

namespace TorveRex.Bizlogic.MinCode
{
    /// <summary>
    /// Names the TBFileForm DisplayType that a UI class edits.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TBUIAttribute : Attribute
    {
        public TBUIAttribute(string displayType, bool isDefault)
        {
            DisplayType = displayType;
            IsDefault = isDefault;
        }

        public string DisplayType { get; private set; }

        public bool IsDefault { get; private set; }
    }
}
