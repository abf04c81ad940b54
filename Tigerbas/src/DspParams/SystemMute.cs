/*
 * Carries a single mute flag to and from an OutputCtrl_t structure and sets no other field of the
 * structure.
 */
using System;
using Tiger.bas.NetData;
using Tiger.bas.DesignTime;
using Tiger.bas.Core.Topo_S;

namespace Tiger.bas.DspParams
{
    [RelaType(typeof(OutputCtrl_t))]
    public class SystemMute : BaseParam
    {
        [Compile(StructFieldIndex = 0x01)]
        public NotifyValue<bool> Mute = new NotifyValue<bool>();

        public SystemMute()
            : base()
        {

        }
        /// <summary>
        /// Sets nothing, so Mute keeps the value NotifyValue gives it until a copy or FillParams
        /// assigns one.
        /// </summary>
        public override void InitParam()
        {
        }
        public SystemMute(SystemMute param)
            : base(param)
        {
            this.InitParam();

            SetParamValue(param);
        }

        public override void SetParamValue(BaseParam param)
        {
            // A non-SystemMute argument makes p null, and the next line throws
            // NullReferenceException.
            SystemMute p = param as SystemMute;
         Mute.Value =  p.Mute.Value;
        }

        public override object Clone()
        {
            return new SystemMute(this);
        }

        public override object FillAudioStruct()
        {
            
            OutputCtrl_t aud_struct = new OutputCtrl_t(0);
             // true becomes 1 and false 0; FillParams reads any nonzero byte as true.
             aud_struct.Mute = Convert.ToByte(Mute.Value);
            return aud_struct;
        }

        public override void FillParams(object Aud_struct)
        {
            OutputCtrl_t aud_struct = (OutputCtrl_t)Aud_struct;
            Mute.Value = Convert.ToBoolean(aud_struct.Mute);
        }
    }
}
