using System;

namespace Tiger.bas.DesignTime
{
    /// <summary>
    /// Marks a block value that is written to the device structure.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CompileAttribute : Attribute
    {
        /// <summary>
        /// Index of the field in the device structure.
        /// </summary>
        public int StructFieldIndex { get; set; }

        /// <summary>
        /// Decimal places the displayed value is shifted by.
        /// </summary>
        public int DisplayDecimalOffset { get; set; }
    }
}
