/*
 * Holds a mute flag, a master gain and a channel gain, and copies them to and from a Gain_t
 * record. RelaType ties the class to that record type, and StructFieldIndex numbers each compiled
 * field. Type lives only on the object: it carries no Compile attribute, is not part of the
 * record, and is copied by the copy constructor but not by SetParamValue.
 */
using System;
using Tiger.bas.DesignTime;
using Tiger.bas.NetData;
using Tiger.bas.Core;

namespace Tiger.bas.DspParams
{
    [RelaType(typeof(Core.Topo_S.Gain_t))]
    public class Gain : BaseParam
    {
        [Compile(StructFieldIndex = 3)]
        public NotifyValue<int> CHanGain = new NotifyValue<int>();

        [Compile(StructFieldIndex = 2)]
        public NotifyValue<int> MasterGain = new NotifyValue<int>();
        [Compile(StructFieldIndex = 1)]
        public NotifyValue<bool> Mute = new NotifyValue<bool>();


        public NotifyValue<GainType> Type = new NotifyValue<GainType>();

        public Gain() { }

        /// <summary>
        /// MasterGain is limited to -1500..1200 and starts at 100; CHanGain gets the wider
        /// -1500..1500 range but no start value here.
        /// </summary>
        public override void InitParam()
        {
            Mute.Value = false;
            MasterGain.Max = 1200;
            MasterGain.Min = -1500;
            CHanGain.Max = 1500;
            CHanGain.Min = -1500;
            MasterGain.Value = 100;
        }

        /// <summary>
        /// Type is copied here because SetParamValue does not copy it; Clone relies on this
        /// constructor to keep it.
        /// </summary>
        protected Gain(Gain param)
            : base(param)
        {
            InitParam();
            Type.Value = param.Type.Value;
            SetParamValue(param);
        }

        public override void SetParamValue(BaseParam param)
        {
            Gain gainParam = param as Gain;
            Mute.Value = gainParam.Mute.Value;
            MasterGain.Value = gainParam.MasterGain.Value;
            CHanGain.Value = gainParam.CHanGain.Value;
        }

        public override object Clone()
        {

            return new Gain(this);
        }

        /// <summary>
        /// Mute goes out as a byte, 1 for true and 0 for false, through Convert.ToByte.
        /// </summary>
        public override object FillAudioStruct()
        {
            Core.Topo_S.Gain_t st = new Core.Topo_S.Gain_t
            {

                Mute = Convert.ToByte(Mute.Value),
                MasterGain = MasterGain.Value,
                ChanGain = CHanGain.Value


            };
            return st;
        }

        public override void FillParams(object Aud_struct)
        {
            Core.Topo_S.Gain_t st = (Core.Topo_S.Gain_t)Aud_struct;
            Mute.Value = Convert.ToBoolean(st.Mute);
            MasterGain.Value = st.MasterGain;
            CHanGain.Value = st.ChanGain;
        }
    }

}
