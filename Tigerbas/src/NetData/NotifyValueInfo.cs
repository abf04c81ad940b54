namespace Tiger.bas.NetData
{
    /// <summary>
    /// A [Compile] value of a block and the field it is written to.
    /// </summary>
    public class NotifyValueInfo
    {
        public NotifyValueInfo(INotifyValue value, int fieldIndex)
        {
            Value = value;
            FieldInfo = new CompileFieldInfo { FieldIndex = fieldIndex };
        }

        public INotifyValue Value { get; private set; }

        public CompileFieldInfo FieldInfo { get; private set; }
    }

    public class CompileFieldInfo
    {
        /// <summary>
        /// Index of the field in the block's device structure.
        /// </summary>
        public int FieldIndex { get; set; }
    }
}
