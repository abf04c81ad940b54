/*
 * An exception that carries an error type and a log level with its message, and stores both as
 * integers in its serialization data so they survive being serialized and rebuilt.
 */
using System;

namespace Tiger.bas.Core
{
    /// <summary>
    /// 自定义异常
    /// </summary>
    [Serializable]
    public class SmartException : Exception
    {
        /// <summary>
        /// The constructors that take no type or level leave smartErrorType and smartLogLevel at
        /// the enums' zero value.
        /// </summary>
        public SmartException()
            : base()
        {
        }

        public SmartException(string message)
            : base(message)
        {
        }

        public SmartException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected SmartException(System.Runtime.Serialization.SerializationInfo info,
                                  System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Reads the same keys that GetObjectData writes; the two must stay identical, or
            // GetInt32 throws on a missing key.
            this.smartErrorType = (SmartErrorType)info.GetInt32("smartErrorType");
            this.smartLogLevel = (SmartLogLevel)info.GetInt32("smartLogLevel");
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                                           System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Written as int and cast back to the enum in the deserializing constructor.
            info.AddValue("smartErrorType", (int)smartErrorType);
            info.AddValue("smartLogLevel", (int)smartLogLevel);
        }

        /// <summary>
        /// This is the only constructor that sets both properties from arguments.
        /// </summary>
        public SmartException(SmartErrorType ErrorType, SmartLogLevel logLevel, string message)
            : base(message)
        {
            this.smartErrorType = ErrorType;
            this.smartLogLevel = logLevel;
        }

        /// <summary>
        /// 错误类型
        /// </summary>
        public SmartErrorType smartErrorType { get; private set; }
        /// <summary>
        /// 日志等级
        /// </summary>
        public SmartLogLevel smartLogLevel { get; private set; }
    }
}
