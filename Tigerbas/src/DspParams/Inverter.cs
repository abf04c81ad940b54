/*
 * Holds a single polarity-inversion flag and copies it to and from an Inverted_t record, where it
 * is stored as a byte.
 */
using System;
using Tiger.bas.DesignTime;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    [RelaType(typeof(Core.Topo_S.Inverted_t))]
    public class Inverter : BaseParam
    {
        [Compile(StructFieldIndex = 1)]
        public NotifyValue<bool> Inverted = new NotifyValue<bool>();

        public Inverter() { }

        /// <summary>
        /// Instances that go through InitParam start inverted.
        /// </summary>
        public override void InitParam()
        {
            Inverted.Value = true;
        }

        /// <summary>
        /// InitParam is not called here; the one value is set directly by SetParamValue.
        /// </summary>
        public Inverter(Inverter param)
            : base(param)
        {
            SetParamValue(param);
        }

        /// <summary>
        /// A param that is not an Inverter makes invertParam null, and the access throws.
        /// </summary>
        public override void SetParamValue(BaseParam param)
        {
            Inverter invertParam = param as Inverter;
            Inverted.Value = invertParam.Inverted.Value;
        }

        public override object Clone()
        {

            return new Inverter(this);
        }

        public override object FillAudioStruct()
        {
            Core.Topo_S.Inverted_t st = new Core.Topo_S.Inverted_t(1)
            {

                Inverted = Convert.ToByte(Inverted.Value)
            };
            return st;
        }

        /// <summary>
        /// Any non-zero byte reads back as true through Convert.ToBoolean.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            Core.Topo_S.Inverted_t st = (Core.Topo_S.Inverted_t)Aud_struct;
            Inverted.Value = Convert.ToBoolean(st.Inverted);
        }
    }

}
