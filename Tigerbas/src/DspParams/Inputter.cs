/*
 * Holds the settings of one input channel and converts them to and from an InputCtrl_t record.
 * These include type, mute, phantom power, polarity, sensitivity, gain, gain limits, pitch shift
 * and six stereo-line sensitivity and phantom pairs. InitParam must run before the arrays are
 * used: it creates Sensitivitys and LinePhants, gives Alias its default and links Sensitivity with
 * DisSensitivity in both directions. Cloning runs InitParam on the new instance and then copies
 * values. FillAudioStruct and FillParams map fields onto the record and check that the gain limits
 * are in increasing order.
 */
using System;
using System.Text;
using Tiger.bas.DesignTime;
using Tiger.bas.NetData;
using Tiger.bas.Core;

namespace Tiger.bas.DspParams
{
    [RelaType(typeof(Core.Topo_S.InputCtrl_t))]
    public class Inputter : BaseParam
    {
        /// <summary>
        /// Sensitivitys and LinePhants stay null until InitParam creates six entries each.
        /// SetParamValue, FillAudioStruct and FillParams index 0..5 and need them created on every
        /// object involved.
        /// </summary>
        [Compile(StructFieldIndex = 34)]
        public NotifyValue<Int32>[] Sensitivitys;
        [Compile(StructFieldIndex = 33)]
        public NotifyValue<bool>[] LinePhants;
        [Compile(StructFieldIndex = 19)]
        public NotifyValue<bool> PitBypass = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 20)]
        public NotifyValue<Int16> PitMul = new NotifyValue<short>(50, 200, 50);
        [Compile(StructFieldIndex =32)]
        public NotifyValue<Int32> ChnType = new NotifyValue<Int32>(0, 2, 0);
        [Compile(StructFieldIndex = 10)]
        public NotifyValue<String> Alias = new NotifyValue<String>();
        /// <summary>
        /// BundleIndex, DisSensitivity, InputIndex and ShowTip carry no Compile attribute, and
        /// FillAudioStruct does not write them to the record.
        /// </summary>
        public NotifyValue<int> BundleIndex = new NotifyValue<int>(0, 0, 0);
        [Compile(StructFieldIndex = 4, DisplayDecimalOffset = 1)]
        public NotifyValue<Int32> ChanGain = new NotifyValue<Int32>(-7200, 1200, 0);
        /// <summary>
        /// DisSensitivity mirrors Sensitivity around 24: the two handlers in InitParam keep it
        /// equal to 24 minus Sensitivity, carrying Sensitivity 0..54 onto 24..-30.
        /// </summary>
        public NotifyValue<int> DisSensitivity = new NotifyValue<int>(-30, 24, 24);
        public NotifyValue<int> InputIndex = new NotifyValue<int>();
        [Compile(StructFieldIndex = 3)]
        public NotifyValue<Boolean> Invert = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = 16)]
        public NotifyValue<bool> IsPre = new NotifyValue<bool>(false);
        /// <summary>
        /// Index 0 is the lower gain limit and index 1 the upper one; FillAudioStruct sends them as
        /// GainMin and GainMax.
        /// </summary>
        [Compile(StructFieldIndex = 18, DisplayDecimalOffset = 1)]
        public NotifyValue<Int16>[] GainRange = new NotifyValue<short>[2] { new NotifyValue<short>(-7200, 1200, -7200), new NotifyValue<short>(-7200, 1200, 1200) };

        [Compile(StructFieldIndex = 1)]
        public NotifyValue<InputType> IType = new NotifyValue<InputType>(InputType.Line);
        [Compile(StructFieldIndex = 2)]
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = 5)]
        public NotifyValue<Boolean> Phant = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = 7, DisplayDecimalOffset = 0)]
        public NotifyValue<Int32> Sensitivity = new NotifyValue<Int32>(0, 54, 0);
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = 13)]
        public NotifyValue<Boolean> Tel = new NotifyValue<bool>(false);
        [Compile(StructFieldIndex = 15, DisplayDecimalOffset = 1)]
        public NotifyValue<Int32> ValidChanGain = new NotifyValue<Int32>(-7200, 1200, 0);
        [Compile(StructFieldIndex = 14)]
        public NotifyValue<Boolean> Voice = new NotifyValue<bool>(false);


        public Inputter() { }

        public override void InitParam()
        {
            // The default alias is the one-based channel number, so ChnnIndex 0 gives "1".
            Alias.Value = (ChnnIndex + 1).ToString();
            Sensitivitys = new NotifyValue<int>[6];

            for (int i = 0; i < 6; i++)
            {
                Sensitivitys[i] = new NotifyValue<int>(0, 54, 0);
            }
            LinePhants = new NotifyValue<bool>[6];
            for (int i = 0; i < 6; i++)
            {
                LinePhants[i] = new NotifyValue<bool>();
            }
            // Each handler writes the other value, so a change on either side updates its partner.
            // The partner's own handler then computes the value already held, since 24 - (24 - s)
            // is s again.
            Sensitivity.PropertyChanged += Sensitivity_Changed;
            DisSensitivity.PropertyChanged += DisSensitivity_Changed;
        }

        /// <summary>
        /// DisSensitivity -6 gives Sensitivity 30.
        /// </summary>
        private void DisSensitivity_Changed(object sender, EventArgs args)
        {
            Sensitivity.Value = -1 * DisSensitivity.Value + 24;

        }

        /// <summary>
        /// Sensitivity 10 gives DisSensitivity 14.
        /// </summary>
        private void Sensitivity_Changed(object sender, EventArgs args)
        {
            DisSensitivity.Value = -1 * (Sensitivity.Value - 24);
        }


        /// <summary>
        /// Alias is copied here because SetParamValue leaves it out; InitParam first sets a default
        /// alias and creates the arrays that SetParamValue fills.
        /// </summary>
        public Inputter(Inputter param)
            : base(param)
        {
            InitParam();
            Alias.Value = param.Alias.Value;
            SetParamValue(param);
        }

        /// <summary>
        /// Both Sensitivity and DisSensitivity are copied; because the handlers link them, a source
        /// that keeps them consistent ends with the same pair. A param that is not an Inputter
        /// makes inputParam null, and the first access throws.
        /// </summary>
        public override void SetParamValue(BaseParam param)
        {
            Inputter inputParam = param as Inputter;
            IType.Value = inputParam.IType.Value;
            Phant.Value = inputParam.Phant.Value;
            Invert.Value = inputParam.Invert.Value;
            Mute.Value = inputParam.Mute.Value;
            Sensitivity.Value = inputParam.Sensitivity.Value;
            ChanGain.Value = inputParam.ChanGain.Value;
            ValidChanGain.Value = inputParam.ValidChanGain.Value;
            DisSensitivity.Value = inputParam.DisSensitivity.Value;
            PitBypass.Value = inputParam.PitBypass.Value;
            PitMul.Value = inputParam.PitMul.Value;
            GainRange[0].Value = inputParam.GainRange[0].Value;
            GainRange[1].Value = inputParam.GainRange[1].Value;
            Voice.Value = inputParam.Voice.Value;
            Tel.Value = inputParam.Tel.Value;
            IsPre.Value = inputParam.IsPre.Value;
            ChnType.Value = inputParam.ChnType.Value;
            for (int i = 0; i < 6; i++)
            {
                Sensitivitys[i].Value = inputParam.Sensitivitys[i].Value;
                LinePhants[i].Value = inputParam.LinePhants[i].Value;
            }
        }

        public override object Clone()
        {

            return new Inputter(this);
        }

        public override object FillAudioStruct()
        {

            Core.Topo_S.InputCtrl_t st = new Core.Topo_S.InputCtrl_t(0);
            // The encoded alias is copied into the fixed InputAlias buffer; an alias longer than
            // the buffer is cut to its length.
            byte[] temp = System.Text.Encoding.UTF8.GetBytes(this.Alias.Value);
            Array.Copy(temp, st.InputAlias, Math.Min(temp.Length, st.InputAlias.Length));

            st.IType = Convert.ToByte(IType.Value);
            st.Mute = Convert.ToByte(Mute.Value);
            st.ChanGain = ChanGain.Value;
            st.IHWAttr.MicAttr.Phant = Convert.ToByte(Phant.Value);
            // Convert.ToSByte throws OverflowException for values outside -128..127; the
            // configured range 0..54 stays inside it.
            st.IHWAttr.LineAttr.Sensitivity = Convert.ToSByte(Sensitivity.Value);
            st.Inverted = Convert.ToByte(Invert.Value);
            // These flags are written as 1 or 0 into int fields of the record.
            st.pannel_voice = Convert.ToInt32(this.Voice.Value);
            st.tel_Ctrl = Convert.ToInt32(this.Tel.Value);
            st.Ispre = Convert.ToInt32(this.IsPre.Value);
            st.PitchShiftBypass = Convert.ToByte(this.PitBypass.Value);
            st.PitchShiftMultiple = this.PitMul.Value;

            // A limit pair that is not strictly increasing is replaced by the range bounds
            // configured on the two entries. For example, lower 600 and upper 0 sends
            // GainRange[1]'s max and GainRange[0]'s min, while lower -100 and upper 300 goes out
            // unchanged as GainMin -100 and GainMax 300.
            if (GainRange[1].Value <= GainRange[0].Value)
            {
                st.GainMax = GainRange[1].max;
                st.GainMin = GainRange[0].min;
            }
            else
            {
                st.GainMax = GainRange[1].Value;
                st.GainMin = GainRange[0].Value;
            }
            // Each of the six stereo lines gets its own sensitivity and phantom flag; StereoLine
            // must hold at least six entries.
            for (int i = 0; i < 6; i++)
            {
                st.StereoLine[i].Sensitivity = Convert.ToSByte(Sensitivitys[i].Value);
                st.StereoLine[i].Phant = Convert.ToByte(LinePhants[i].Value);
            }
            st.ChnType = ChnType.Value;

            return st;
        }

        /// <summary>
        /// Assigning Sensitivity below also updates DisSensitivity through its handler, so the
        /// mirrored value follows the record.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            Core.Topo_S.InputCtrl_t st = (Core.Topo_S.InputCtrl_t)Aud_struct;
            int length = 0;
            // The alias ends at the first zero byte, or at the end of a buffer it fills.
            while (length < st.InputAlias.Length && st.InputAlias[length] != 0)
            {
                length++;
            }
            this.Alias.Value = System.Text.Encoding.UTF8.GetString(st.InputAlias, 0, length);
            // Enum.ToObject accepts any byte, so a code with no named InputType member is stored
            // as that raw value.
            IType.Value = (InputType)Enum.ToObject(typeof(InputType), st.IType);

            Mute.Value = Convert.ToBoolean(st.Mute);
            ChanGain.Value = st.ChanGain;
            Phant.Value= Convert.ToBoolean(st.IHWAttr.MicAttr.Phant);
            Sensitivity.Value = st.IHWAttr.LineAttr.Sensitivity;
            Invert.Value = Convert.ToBoolean(st.Inverted);
            Voice.Value = Convert.ToBoolean(st.pannel_voice);
            Tel.Value = Convert.ToBoolean(st.tel_Ctrl);
            IsPre.Value = Convert.ToBoolean(st.Ispre);
            ChnType.Value = st.ChnType;

            #region Iron
            // Limits that are not strictly increasing in the record are replaced by both bounds of
            // GainRange[0]. For example, GainMax 0 with GainMin 0 sets the pair to that entry's
            // min and max.
            if (st.GainMax <= st.GainMin)
            {
                GainRange[0].Value = GainRange[0].min;
                GainRange[1].Value = GainRange[0].max;
            }
            else
            {
                GainRange[0].Value = st.GainMin;
                GainRange[1].Value = st.GainMax;
            }
            // The record's six stereo-line entries are read back into the arrays InitParam
            // created.
            for (int i = 0; i < 6; i++)
            {
                Sensitivitys[i].Value = st.StereoLine[i].Sensitivity;
                LinePhants[i].Value = Convert.ToBoolean(st.StereoLine[i].Phant);
            }
            PitBypass.Value = Convert.ToBoolean(st.PitchShiftBypass);
            PitMul.Value = st.PitchShiftMultiple;
        }
        #endregion


    }
}
