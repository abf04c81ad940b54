namespace Tiger.bas.NetData
{
    /// <summary>
    /// Common face of every NotifyValue, whatever its value type.
    /// </summary>
    public interface INotifyValue
    {
    }
}
