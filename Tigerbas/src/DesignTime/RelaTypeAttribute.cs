using System;

namespace Tiger.bas.DesignTime
{
    /// <summary>
    /// Names the device structure a block is written to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RelaTypeAttribute : Attribute
    {
        public RelaTypeAttribute(Type type)
        {
            RelaType = type;
        }

        public Type RelaType { get; private set; }
    }
}
