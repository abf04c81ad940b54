/*
 * Holds the editable settings of one filter stage as notifying values and converts them to and
 * from a Filter_Info_t record. InitParam sets ranges and defaults, then wires change handlers.
 * After that, editing the frequency, gain, Q or either type value turns bypass off and raises
 * AllBypassChanging. Clone and the copy constructor build a fresh instance with InitParam and then
 * copy values through SetParamValue. FillAudioStruct and FillParams carry the same values into and
 * out of the record.
 */
using System;
using Tiger.bas.DesignTime;
using Tiger.bas.NetData;
using Tiger.bas.Core;

namespace Tiger.bas.DspParams
{
    [Serializable()]
    public class Filter : BaseParam
    {
        [Compile()]
        public NotifyValue<bool> ByPass = new NotifyValue<bool>();
        [Compile()]
        public NotifyValue<UInt16> Freq = new NotifyValue<UInt16>();
        [Compile()]
        public NotifyValue<Int32> Gain = new NotifyValue<Int32>();
        [Compile()]
        public NotifyValue<Int32> QValue = new NotifyValue<Int32>();
        [Compile()]
        public NotifyValue<Int16> FType = new NotifyValue<Int16>();
        /// <summary>
        /// SubType is what goes into the record's filter type; the FType field above is never
        /// written to the record by FillAudioStruct.
        /// </summary>
        [Compile()]
        public NotifyValue<TBQ_Type> SubType { get; set; } = new NotifyValue<TBQ_Type>();

        public Filter() { }

        public override void InitParam()
        {
            Freq.Max = 20000;
            Freq.Min = 20;
            Gain.Max = 1500;
            Gain.Min = -1500;
            QValue.Max = 400;
            QValue.Min = 2;

            FType.Max = 300;
            FType.Min = 0;


            Freq.Value = 2000;
            Gain.Value = 0;
            QValue.Value = 200;

            FType.Value = 0;
            SubType.Max = TBQ_Type.bqAllpass2nd;
            SubType.Min = TBQ_Type.bqEQ;
            SubType.Value = TBQ_Type.bqEQ;                  // bqEQ

            ByPass.Value = true;

            // Handlers are attached only after the defaults above are assigned, so initialisation
            // leaves ByPass at true; from here on, editing any of these five values can clear it.
            Freq.PropertyChanged += BypassChanging;
            Gain.PropertyChanged += BypassChanging;
            QValue.PropertyChanged += BypassChanging;
            FType.PropertyChanged += BypassChanging;

            SubType.PropertyChanged += BypassChanging;

            ByPass.PropertyChanged += ByPass_Changing;

        }


        /// <summary>
        /// Forwards a bypass change to AllBypassChanging only when bypass has just been turned off;
        /// turning it on raises nothing here.
        /// </summary>
        private void ByPass_Changing(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!ByPass.Value)
            {
                AllBypassChanging?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// A parameter edit forces bypass off and tells listeners. Setting ByPass here can also run
        /// ByPass_Changing, which raises the event a second time if that value's change
        /// notification fires.
        /// </summary>
        private void BypassChanging(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ByPass.Value = false;
            AllBypassChanging?.Invoke(sender, e);
        }

        public event System.ComponentModel.PropertyChangedEventHandler AllBypassChanging;

        /// <summary>
        /// InitParam runs first so the ranges and handlers exist before values are copied in.
        /// </summary>
        public Filter(Filter param)
            : base(param)
        {
            InitParam();
            SetParamValue(param);
        }

        /// <summary>
        /// ByPass is copied last because the earlier assignments go through BypassChanging and can
        /// clear it; the final line restores the source's flag. A param that is not a Filter makes
        /// filterParam null, and the first access throws.
        /// </summary>
        public override void SetParamValue(BaseParam param)
        {
            Filter filterParam = param as Filter;
            Freq.Value = filterParam.Freq.Value;
            Gain.Value = filterParam.Gain.Value;
            QValue.Value = filterParam.QValue.Value;
            FType.Value = filterParam.FType.Value;
            SubType.Value = filterParam.SubType.Value;
            ByPass.Value = filterParam.ByPass.Value;
        }

        public override object Clone()
        {

            return new Filter(this);
        }

        /// <summary>
        /// Gain is sent as the record's Level and SubType as its FType.
        /// </summary>
        public override object FillAudioStruct()
        {
            Core.Topo_S.Filter_Info_t st = new Core.Topo_S.Filter_Info_t
            {

                FilterAttr = new Core.Topo_S.FilterAtrr_t
                {
                    Freq = Freq.Value,
                    Level = Gain.Value,
                    QValue = QValue.Value,


                },

                ByPass = Convert.ToByte(ByPass.Value),

            };


            st.FType = (Core.Topo_S.FilterType_e)SubType.Value;

            return st;

        }

        public override void FillParams(object Aud_struct)
        {
            Core.Topo_S.Filter_Info_t st = (Core.Topo_S.Filter_Info_t)Aud_struct;

            Freq.Value = st.FilterAttr.Freq;
            Gain.Value = st.FilterAttr.Level;
            QValue.Value = st.FilterAttr.QValue;

            // Record type codes above 4 are folded into bqVariableQ2 before the cast, so a code of
            // 7 becomes bqVariableQ2; codes 0 through 4 pass through unchanged.
            if (((byte)st.FType) > 4)
            {
                st.FType = Core.Topo_S.FilterType_e.bqVariableQ2;
            }
            SubType.Value = (TBQ_Type)st.FType;
            // ByPass is read last so that any clearing by the handlers during the assignments
            // above is overwritten with the record's value.
            ByPass.Value = Convert.ToBoolean(st.ByPass);
        }
    }


}
