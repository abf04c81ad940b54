/*
 * Keeps a DCA's name, gain, mute, type and 32 channel flags, and converts them to and from a
 * DCACtrl_t structure. The Gain range depends on ChanType: a PropertyChanged handler hooked up in
 * InitParam, and the same test in FillParams, widen it to -7200..1200 for type 2 or more and
 * narrow it to 0..100 below that. Copying runs InitParam before SetParamValue, so the list and the
 * handler exist first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tiger.bas.NetData;
using Tiger.bas.DesignTime;
using Tiger.bas.Core.Topo_S;

namespace Tiger.bas.DspParams
{
    [RelaType(typeof(DCACtrl_t))]
    public class DCAer : BaseParam
    {
        [Compile(StructFieldIndex = 0x80)]
        public NotifyValue<int> ChanType = new NotifyValue<int>();
        [Compile(StructFieldIndex = 0x01)]
        public List<NotifyValue<bool>> ChanValueList = new List<NotifyValue<bool>>();
        [Compile(StructFieldIndex = 0x03)]
        public NotifyValue<string> DCAName = new NotifyValue<string>();
        [Compile(StructFieldIndex = 0x02)]
        public NotifyValue<int> Gain = new NotifyValue<int>();
        /// <summary>
        /// GainMax and GainMin are copied by SetParamValue but are not packed or unpacked.
        /// </summary>
        public NotifyValue<short> GainMax = new NotifyValue<short>(-7200, 1200, 1200);
        public NotifyValue<short> GainMin = new NotifyValue<short>(-7200, 1200, -7200);
        [Compile(StructFieldIndex = 0x04)]
        public NotifyValue<bool> Mute = new NotifyValue<bool>();

        public DCAer()
            : base()
        {

        }
        public override void InitParam()
        {
            Gain.Max = 1200;
            Gain.Min = -7200;
            Gain.Value = 0;
            DCAName.Value = "";
            ChanType.Min = 0;
            ChanType.Max = 10;
            ChanType.Value = 2;
            Mute.Value = false;
            ChanValueList = new List<NotifyValue<bool>>();
            // Builds 32 channel flags, each with Min and max both false.
            for (int i = 0; i < 32; i++)
            {
                ChanValueList.Add(new NotifyValue<bool>());
                ChanValueList[i].Min = false;
                ChanValueList[i].max = false;
                ChanValueList[i].Value = false;
            }

            // Removing before adding keeps one subscription if InitParam runs again on the same
            // object.
            ChanType .PropertyChanged-=new System.ComponentModel.PropertyChangedEventHandler(ChanType_PropertyChanged);
            ChanType.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ChanType_PropertyChanged);
        }

        /// <summary>
        /// Example: ChanType 1 sets Gain to 0..100 and leaves the GainMax and GainMin bounds as
        /// they were; ChanType 3 restores -7200..1200 on all three.
        /// </summary>
        void ChanType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ChanType.Value >= 2)
            {
                this.Gain.Max = 1200;
                this.Gain.Min = -7200;
                GainMax.Max = 1200;
                GainMax.Min = -7200;
                GainMin.Max = 1200;
                GainMin.Min = -7200;
            }
            else
            {
                this.Gain.Max = 100;
                this.Gain.Min = 0;
            }
        }

        public DCAer(DCAer param)
            : base(param)
        {
            this.InitParam();

            SetParamValue(param);
        }

        public override void SetParamValue(BaseParam param)
        {
            DCAer p = param as DCAer;
            DCAName.Value = p.DCAName.Value;
            Gain.Value = p.Gain.Value;
            Mute.Value = p.Mute.Value;
            GainMax.Value = p.GainMax.Value;
            GainMin.Value = p.GainMin.Value;
            // The source needs at least as many flags as this list, or indexing throws.
            for (int i = 0; i < ChanValueList.Count; i++)
            {
                ChanValueList[i].Value = p.ChanValueList[i].Value;
            }
            // Copied last, after Gain, so a handler run by this assignment sets the bounds for the
            // copied type.
            ChanType.Value = p.ChanType.Value;
        }

        public override object Clone()
        {
            return new DCAer(this);
        }

        public override object FillAudioStruct()
        {
            DCACtrl_t aud_struct = new DCACtrl_t(1);
            aud_struct.gainPercent = Gain.Value;
            // The UTF-8 name is copied into the fixed name buffer; a name longer than the buffer is
            // cut to its length.
            byte[] name = Encoding.UTF8.GetBytes(DCAName.Value);
            // Bytes past the copied name keep what the structure's constructor put there.
            Array.Copy(name, aud_struct.name, Math.Min(name.Length, aud_struct.name.Length));
            aud_struct.type = ChanType.Value;
            aud_struct.Mute = Convert.ToByte(Mute.Value);
            for (int i = 0; i < ChanValueList.Count; i++)
            {
                // procID must hold at least as many entries as the list, which is 32 after
                // InitParam.
                aud_struct.procID[i] = Convert.ToByte(ChanValueList[i].Value);
            }
            return aud_struct;
        }

        public override void FillParams(object Aud_struct)
        {
            DCACtrl_t aud_struct = (DCACtrl_t)Aud_struct;
            // Sets the Gain range from the incoming type before Gain is assigned, without waiting
            // for the ChanType handler.
            if (aud_struct.type >= 2)
            {
                this.Gain.Max = 1200;
                this.Gain.Min = -7200;
                GainMax.Max = 1200;
                GainMax.Min = -7200;
                GainMin.Max = 1200;
                GainMin.Min = -7200;
            }
            else
            {
                this.Gain.Max = 100;
                this.Gain.Min = 0;
            }
            Gain.Value = aud_struct.gainPercent;
            // Strips NUL padding from both ends of the decoded buffer.
            DCAName.Value = System.Text.Encoding.UTF8.GetString(aud_struct.name).Trim(new char[] { '\0' });
            ChanType.Value = aud_struct.type;
            for (int i = 0; i < ChanValueList.Count; i++)
            {
                ChanValueList[i].Value = Convert.ToBoolean(aud_struct.procID[i]);
            }
            Mute.Value = Convert.ToBoolean(aud_struct.Mute);
            // Gain is assigned again after ChanType, so it ends with the structure's value after
            // any range change the handler made.
            Gain.Value = aud_struct.gainPercent;
        }
    }
}
