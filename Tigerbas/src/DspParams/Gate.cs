/*
 * Keeps noise gate settings as value holders with limits, copies them between gates, and converts
 * them to and from the device's Gate_t struct. InitParam sets limits and then defaults. The copy
 * constructor runs InitParam, copies GR, then calls SetParamValue for the settings with the
 * Compile attribute. FillParams reads back the same five fields that FillAudioStruct writes, so
 * GDepth and GR keep their current values when a struct is loaded.
 */
using System;
using Tiger.bas.DesignTime;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Noise gate model mapped to Gate_t.
    /// </summary>
    [RelaType(typeof(Core.Topo_S.Gate_t))]
    public class Gate : BaseParam
    {
        [Compile()]
        public NotifyValue<bool> Bypass = new NotifyValue<bool>();
        [Compile()]
        public NotifyValue<UInt16> GAttack = new NotifyValue<UInt16>();
        [Compile()]
        public NotifyValue<UInt16> GDecay = new NotifyValue<UInt16>();
        [Compile()]
        public NotifyValue<Int32> GDepth = new NotifyValue<Int32>();
        [Compile()]
        public NotifyValue<UInt16> GHold = new NotifyValue<UInt16>();
        /// <summary>
        /// GR has no Compile attribute and is only copied by the copy constructor, not by
        /// SetParamValue.
        /// </summary>
        public NotifyValue<Int32> GR = new NotifyValue<Int32>();

        [Compile()]
        public NotifyValue<Int32> GThresHold = new NotifyValue<Int32>();

        public Gate() { }

        public override void InitParam()
        {
            // Limits are assigned before any default value in this method.
            GAttack.Max = 1000;
            GAttack.Min = 1;
            GDecay.Max = 5000;
            GDecay.Min = 5;
            GHold.Max = 5000;
            GHold.Min = 1;
            GThresHold.Max = 0;
            GThresHold.Min = -4800;
            GDepth.Max = 9600;
            GDepth.Min = 0;

            GR.Max = 0;
            GR.Min = -30;
            GR.Value = -30;

            // New gates start bypassed. Unlike Filter, no handler is attached here, so later edits
            // leave Bypass as it is.
            Bypass.Value = true;
            GDecay.Value = 100;
            GHold.Value = 100;
            GAttack.Value = 100;
            GThresHold.Value = -30;
            // -10 is below GDepth's minimum of 0.
            GDepth.Value = -10;
        }

        public Gate(Gate param)
            : base(param)
        {
            // InitParam comes first so the limits are in place before the source's values are
            // assigned.
            InitParam();
            GR.Value = param.GR.Value;

            SetParamValue(param);
        }

        public override void SetParamValue(BaseParam param)
        {
            // The 'as' cast gives null for an argument that is not a Gate, and the next line then
            // throws a NullReferenceException.
            Gate gateParam = param as Gate;
            Bypass.Value = gateParam.Bypass.Value;
            GDecay.Value = gateParam.GDecay.Value;
            GHold.Value = gateParam.GHold.Value;
            GAttack.Value = gateParam.GAttack.Value;
            GThresHold.Value = gateParam.GThresHold.Value;
            GDepth.Value = gateParam.GDepth.Value;

        }

        public override object Clone()
        {

            return new Gate(this);
        }

        /// <summary>
        /// GDepth is not written to the struct, so only bypass, attack, decay, hold and threshold
        /// reach the device.
        /// </summary>
        public override object FillAudioStruct()
        {
            Core.Topo_S.Gate_t st = new Core.Topo_S.Gate_t(0)
            {
                ByPass = Convert.ToByte(Bypass.Value),
                GAttack = GAttack.Value,
                GDecay = GDecay.Value,
                GHold = GHold.Value,
                GThresHold = GThresHold.Value,

            };
            return st;
        }

        public override void FillParams(object Aud_struct)
        {

            // The unboxing cast throws an InvalidCastException if the object is not a Gate_t.
            Core.Topo_S.Gate_t st = (Core.Topo_S.Gate_t)Aud_struct;

            // A ByPass byte of zero gives false, and any other value gives true.
            Bypass.Value = Convert.ToBoolean(st.ByPass);
            GAttack.Value = st.GAttack;
            GDecay.Value = st.GDecay;
            GHold.Value = st.GHold;
            GThresHold.Value = st.GThresHold;
        }
    }
}
