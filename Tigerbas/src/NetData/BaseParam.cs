using System;

namespace Tiger.bas.NetData
{
    /// <summary>
    /// Base of every DSP block. A new block sets its defaults through InitParam; a copy starts
    /// from the source's channel index only and leaves the rest to the block's own constructor.
    /// </summary>
    [Serializable()]
    public abstract class BaseParam : NotifyData, ICloneable
    {
        protected BaseParam()
        {
            InitParam();
        }

        protected BaseParam(BaseParam param)
        {
            ChnnIndex = param.ChnnIndex;
        }

        /// <summary>
        /// Index of the channel the block belongs to.
        /// </summary>
        public int ChnnIndex { get; set; }

        public abstract void InitParam();

        public abstract void SetParamValue(BaseParam param);

        public abstract object Clone();
    }
}
