/*
 * Describes a signal generator. GEN holds an on flag and a generator type and nests a SiGenAttr
 * with frequency and level. GEN delegates copying and record conversion of the nested part to
 * SiGenAttr, so a SignalGen_t carries a SiGenAttr_t inside it. A handler wired in InitParam resets
 * the type to None whenever the generator is switched off.
 */
using System;
using Tiger.bas.NetData;
using Tiger.bas.DesignTime;
using Tiger.bas.Core;

namespace Tiger.bas.DspParams
{
    [Serializable()]
    public class SiGenAttr : NotifyData
    {
        /// <summary>
        /// Copies only the values; the ranges on this instance are left as they are.
        /// </summary>
        public void SetParamValue(SiGenAttr param)
        {
            Freq.Value = param.Freq.Value;
            Level.Value = param.Level.Value;

        }

        [Compile(StructFieldIndex = 3)]
        public NotifyValue<UInt16> Freq = new NotifyValue<UInt16>();
        [Compile(StructFieldIndex = 4)]
        public NotifyValue<int> Level = new NotifyValue<int>();

        /// <summary>
        /// Builds the nested record that GEN.FillAudioStruct places inside SignalGen_t.
        /// </summary>
        public override object FillAudioStruct()
        {
            Core.Topo_S.SiGenAttr_t st = new Core.Topo_S.SiGenAttr_t
            {
                Freq = this.Freq.Value,
                Level = this.Level.Value

            };
            return st;
        }

        public override void FillParams(object Aud_struct)
        {
            Core.Topo_S.SiGenAttr_t st = (Core.Topo_S.SiGenAttr_t)Aud_struct;
            Freq.Value = st.Freq;
            Level.Value = st.Level;
        }
    }

    [RelaType(typeof(Core.Topo_S.SignalGen_t))]
    public class GEN : BaseParam
    {
        [Compile(StructFieldIndex = 1)]
        public NotifyValue<bool> Avail = new NotifyValue<bool>();
        [Compile()]
        public SiGenAttr SignalGenAttr = new SiGenAttr();
        [Compile(StructFieldIndex = 2)]
        public NotifyValue<GenType> SignalGenType = new NotifyValue<GenType>();

        public GEN() { }

        public override void InitParam()
        {
            Avail.Value = false;
            // InitParam replaces the instance made by the field initializer, so the ranges below
            // apply to a fresh SiGenAttr; a reference taken to the old one before this call no
            // longer belongs to this GEN.
            SignalGenAttr = new SiGenAttr();
            SignalGenAttr.Freq.Max = 20000;
            SignalGenAttr.Freq.Min = 20;
            // Level ranges from -8000 up to 0 and starts at the bottom of that range; frequency
            // ranges 20..20000 and starts at 1000.
            SignalGenAttr.Level.Max = 0;
            SignalGenAttr.Level.Min = -8000;
            SignalGenType.Value = GenType.None;
            SignalGenAttr.Freq.Value = 1000;
            SignalGenAttr.Level.Value = -8000;

            // Subscribed after Avail gets its default, so initialisation does not run the handler.
            Avail.PropertyChanged += Avail_PropertyChanged;
        }

        /// <summary>
        /// Switching the generator off forces the type back to None; switching on leaves the type
        /// as it is.
        /// </summary>
        private void Avail_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!Avail.Value)
            {
                SignalGenType.Value = GenType.None;
            }
        }
        /// <summary>
        /// InitParam runs first so SignalGenAttr exists and the Avail handler is attached before
        /// values are copied.
        /// </summary>
        public GEN(GEN param)
            : base(param)
        {
            InitParam();
            SetParamValue(param);
        }

        /// <summary>
        /// Avail is copied before SignalGenType, so if copying a false Avail resets the type to
        /// None, the next line still restores the source's type.
        /// </summary>
        public override void SetParamValue(BaseParam param)
        {
            GEN genParam = param as GEN;
            Avail.Value = genParam.Avail.Value;
            SignalGenType.Value = genParam.SignalGenType.Value;
            SignalGenAttr.SetParamValue(genParam.SignalGenAttr);
        }

        public override object Clone()
        {

            return new GEN(this);
        }

        /// <summary>
        /// The type enum goes out as a byte, and the nested attributes come from
        /// SiGenAttr.FillAudioStruct.
        /// </summary>
        public override object FillAudioStruct()
        {
            Core.Topo_S.SignalGen_t st = new Core.Topo_S.SignalGen_t(0)
            {

                Avail = Convert.ToByte(Avail.Value),
                SignalGenType = (Byte)SignalGenType.Value,
                SignalGenAttr = (Core.Topo_S.SiGenAttr_t)SignalGenAttr.FillAudioStruct()
            };
            return st;
        }

        /// <summary>
        /// Avail is applied before the type for the same reason as in SetParamValue: the handler's
        /// reset to None is overwritten by the record's type.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            Core.Topo_S.SignalGen_t st = (Core.Topo_S.SignalGen_t)Aud_struct;
            Avail.Value = Convert.ToBoolean(st.Avail);
            SignalGenType.Value = (GenType)st.SignalGenType;
            SignalGenAttr.FillParams(st.SignalGenAttr);
        }
    }

}
