/*
 * Keeps AEC settings as notify values and converts them to and from an AEC_t structure. InitParam
 * sets defaults, and the copy constructor and Clone copy values through SetParamValue.
 * FillAudioStruct packs bypass and the two levels, and FillParams reads the same three back; the
 * meters and InMixerIndex never reach the structure.
 */
using System;
using System.Windows;
using Tiger.bas.NetData;
using Tiger.bas.DesignTime;
using Tiger.bas.Core.Topo_S;

namespace Tiger.bas.DspParams
{
    [RelaType(typeof(AEC_t))]
    public class AEC : BaseParam
    {
        /// <summary>
        /// Not compiled, copied or set by any method in this class.
        /// </summary>
        public NotifyValue<uint> InMixerIndex = new NotifyValue<uint>();
        [Compile(StructFieldIndex = 0x01)]
        public NotifyValue<bool> ByPass = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 0x02)]
        public NotifyValue<short> AECLevel = new NotifyValue<short>();
        [Compile(StructFieldIndex = 0x05)]
        public NotifyValue<short> AECNsLevel = new NotifyValue<short>();
        /// <summary>
        /// The two meters are copied by SetParamValue but are neither packed nor unpacked.
        /// </summary>
        public NotifyValue<Int32> RemoteMeter = new NotifyValue<int>();
        public NotifyValue<Int32> LocalMeter = new NotifyValue<int>();
        public AEC()
            : base()
        {

        }

        public override void InitParam()
        {
            ByPass.Value = true;
            AECLevel.Value = 0;
            AECLevel.Max = 4000;
            AECNsLevel.Value = 0;
            LocalMeter.max = 1;
            LocalMeter.min = 0;
            LocalMeter.Value = 0;
            RemoteMeter.max = 1;
            RemoteMeter.min = 0;
            RemoteMeter.Value = 0;
        }
        /// <summary>
        /// Calls SetParamValue only, not InitParam.
        /// </summary>
        public AEC(AEC param)
            : base(param)
        {
            this.SetParamValue(param);
        }

        public override void SetParamValue(BaseParam param)
        {
            // A non-AEC argument makes p null, and the next line throws NullReferenceException.
            AEC p = param as AEC;
            ByPass.Value = p.ByPass.Value;
            AECLevel.Value = p.AECLevel.Value;
            AECNsLevel.Value = p.AECNsLevel.Value;
            RemoteMeter.Value = p.RemoteMeter.Value;
            LocalMeter.Value = p.LocalMeter.Value;
        }

        public override object Clone()
        {
            return new AEC(this);
        }

        public override object FillAudioStruct()
        {
            AEC_t aud_struct = new AEC_t(1);
            // true becomes 1 and false 0; FillParams reads any nonzero byte back as true.
            aud_struct.ByPass = Convert.ToByte(ByPass.Value);
            aud_struct.AecParam = AECLevel.Value;
            aud_struct.NsParam = AECNsLevel.Value;

            return aud_struct;

        }

        public override void FillParams(object Aud_struct)
        {
            AEC_t aud_struct = (AEC_t)Aud_struct;
            ByPass.Value = Convert.ToBoolean(aud_struct.ByPass);
            AECLevel.Value = aud_struct.AecParam;
            AECNsLevel.Value = aud_struct.NsParam;

        }
    }
}
