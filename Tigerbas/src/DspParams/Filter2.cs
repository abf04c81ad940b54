/*
 * Holds a filter stage's frequency, gain, Q, type code and bypass flag and maps them one to one
 * onto the flat Filter_Info3_t record, where the type goes out as a plain FType byte rather than
 * an enum. InitParam sets ranges and defaults before wiring handlers. As a result, only later
 * edits of frequency, gain or Q force bypass off and raise AllBypassChanging. Copies are made by
 * running InitParam on a new instance and then SetParamValue.
 */
using System;
using Tiger.bas.DesignTime;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    [Serializable()]
    public class Filter2 : BaseParam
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

        public Filter2() { }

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
            // The type code starts at 100, and since no handler is attached to FType below,
            // changing it leaves ByPass untouched.
            FType.Value = 100;
            ByPass.Value = true;

            Freq.PropertyChanged += BypassChanging;
            Gain.PropertyChanged += BypassChanging;
            QValue.PropertyChanged += BypassChanging;

            ByPass.PropertyChanged += ByPass_Changing;

        }

        /// <summary>
        /// Raises AllBypassChanging only when bypass has become false.
        /// </summary>
        private void ByPass_Changing(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!ByPass.Value)
            {
                AllBypassChanging?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Edits to frequency, gain or Q force bypass off and notify listeners.
        /// </summary>
        private void BypassChanging(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ByPass.Value = false;
            AllBypassChanging?.Invoke(sender, e);
        }

        public event System.ComponentModel.PropertyChangedEventHandler AllBypassChanging;

        public Filter2(Filter2 param)
            : base(param)
        {
            InitParam();
            SetParamValue(param);
        }

        /// <summary>
        /// ByPass is copied after Freq, Gain and QValue, whose handlers can clear it, so the
        /// source's flag wins; FType may follow it because it has no handler.
        /// </summary>
        public override void SetParamValue(BaseParam param)
        {
            Filter2 filterParam = param as Filter2;
            Freq.Value = filterParam.Freq.Value;
            Gain.Value = filterParam.Gain.Value;
            QValue.Value = filterParam.QValue.Value;
            FType.Value = filterParam.FType.Value;
            ByPass.Value = filterParam.ByPass.Value;
        }

        public override object Clone()
        {

            return new Filter2(this);
        }

        /// <summary>
        /// Gain and QValue are narrowed to Int16 and UInt16 for the record; their configured
        /// ranges, -1500..1500 and 2..400, fit those types.
        /// </summary>
        public override object FillAudioStruct()
        {
            Core.Topo_S.Filter_Info3_t st = new Core.Topo_S.Filter_Info3_t
            {

                Freq = Freq.Value,
                Level = (Int16)Gain.Value,
                QValue = (UInt16)QValue.Value,
                FType = (byte)FType.Value,
                ByPass = Convert.ToByte(ByPass.Value),
            };
            return st;
        }

        /// <summary>
        /// Freq, Gain and QValue are read before ByPass, so their handlers cannot leave bypass
        /// cleared once the record's flag is applied.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            Core.Topo_S.Filter_Info3_t st = (Core.Topo_S.Filter_Info3_t)Aud_struct;

            Freq.Value = st.Freq;
            Gain.Value = st.Level;
            QValue.Value = st.QValue;
            ByPass.Value = Convert.ToBoolean(st.ByPass);
            FType.Value = st.FType;
        }
    }

}
