using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Tiger.bas.DesignTime;

namespace Tiger.bas.NetData
{
    /// <summary>
    /// Data that is written to a device structure and read back from one.
    /// </summary>
    [Serializable()]
    public abstract class NotifyData
    {
        public abstract object FillAudioStruct();

        public abstract void FillParams(object Aud_struct);

        /// <summary>
        /// Every [Compile] value of this object with the StructFieldIndex of its member; lists,
        /// arrays and nested data are walked, their values taking the indices of their own members.
        /// </summary>
        protected virtual List<NotifyValueInfo> GetAllCompileFiledInfo()
        {
            List<NotifyValueInfo> infos = new List<NotifyValueInfo>();
            foreach (MemberInfo member in GetType().GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                CompileAttribute attr = (CompileAttribute)Attribute.GetCustomAttribute(member, typeof(CompileAttribute));
                if (attr == null)
                    continue;
                if (member is FieldInfo)
                    AddCompileValue(infos, ((FieldInfo)member).GetValue(this), attr.StructFieldIndex);
                else if (member is PropertyInfo)
                    AddCompileValue(infos, ((PropertyInfo)member).GetValue(this, null), attr.StructFieldIndex);
            }
            return infos;
        }

        private static void AddCompileValue(List<NotifyValueInfo> infos, object value, int fieldIndex)
        {
            if (value is INotifyValue)
                infos.Add(new NotifyValueInfo((INotifyValue)value, fieldIndex));
            else if (value is NotifyData)
                infos.AddRange(((NotifyData)value).GetAllCompileFiledInfo());
            else if (value is IEnumerable && !(value is string))
                foreach (object item in (IEnumerable)value)
                    AddCompileValue(infos, item, fieldIndex);
        }
    }
}
