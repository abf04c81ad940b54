/*
 * Keeps a 31-band equalizer whose EQType holds a kind in its tens digit and a size in its ones
 * digit, and converts it to and from a ParamEqualizer2_t structure. The sendv table turns EQType
 * into a section count, both in the EQType handler and when packing. ConvertToEQType maps a
 * received kind and section count back to an EQType. Each band packs and unpacks itself, and its
 * AllBypassChanging event clears ByPassAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Tiger.bas.NetData;
using Tiger.bas.DesignTime;
using Tiger.bas.Core.Topo_S;

namespace Tiger.bas.DspParams
{
    [RelaType(typeof(ParamEqualizer2_t))]
    public class Equalizer : BaseParam
    {
        [Compile(StructFieldIndex = 0x01)]
        public NotifyValue<bool> ByPassAll = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 0x04)]
        public NotifyValue<int> EQType = new NotifyValue<int>();
        [Compile]
        public List<Filter2> EQFilter = new List<Filter2>();
        public NotifyValue<bool> FlattenAll = new NotifyValue<bool>();
        public NotifyValue<int> SectionNum = new NotifyValue<int>();
        [Compile(StructFieldIndex = 0x03)]
        public NotifyValue<int> Bandwidth = new NotifyValue<int>();
        /// <summary>
        /// Indexed by the EQType ones digit when the tens digit is 0, and by the ones digit plus 3
        /// otherwise. EQType 1 gives index 1 and value 8; EQType 11 gives index 4 and value 15. A
        /// ones digit above 2 either reuses a later entry or runs past the six entries.
        /// </summary>
        private byte[] sendv = new byte[] { 5, 8, 12, 10, 15, 31 };

        public Equalizer()
            : base()
        {

        }

        public override void InitParam()
        {
            ByPassAll.Value = false;
            SectionNum.Max = 31;
            SectionNum.Min = 1;
            EQType.Value = 0;
            // Added without removing first, so each InitParam call on the same object adds one
            // more subscription.
            EQType.PropertyChanged += EQType_PropertyChanged;
            EQFilter = new List<Filter2>();
            for (int i = 0; i < 31; i++)
            {
                Filter2 fi = new Filter2();
                // Each band's AllBypassChanging event clears ByPassAll.
                fi.AllBypassChanging+=new System.ComponentModel.PropertyChangedEventHandler(FP_AllBypassChanging);
                EQFilter.Add(fi);
            }
        }

        private void EQType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            int id=EQType.Value/10==0?EQType.Value%10:EQType.Value%10+3;
            SectionNum.Value = sendv[id];
        }
        void FP_AllBypassChanging(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ByPassAll.Value = false;
        }
        public Equalizer(Equalizer param)
            : base(param)
        {
            // Set before InitParam, which leaves SectionNum.Value alone.
            this.SectionNum.Value = param.SectionNum.Value;
            this.InitParam();
            this.SetParamValue(param);
        }

        public override void SetParamValue(BaseParam param)
        {
            Equalizer fp = param as Equalizer;
            FlattenAll.Value = fp.FlattenAll.Value;
            // The source needs at least 31 bands, matching this list.
            for (int i = 0; i < EQFilter.Count; i++)
            {
                EQFilter[i].SetParamValue(fp.EQFilter[i]); 
            }
            ByPassAll.Value = fp.ByPassAll.Value;
            Bandwidth.Value = fp.Bandwidth.Value;
            // Assigned last, so a handler run here recomputes SectionNum from the copied type.
            EQType.Value = fp.EQType.Value;
            
        }

        public override object Clone()
        {
            return new Equalizer(this);
        }

        protected override List<NotifyValueInfo> GetAllCompileFiledInfo()
        {
            List<NotifyValueInfo> infos = base.GetAllCompileFiledInfo();
            Dictionary<INotifyValue, NotifyValueInfo> dicIndexCalced = infos.ToDictionary(info => info.Value);
            foreach (Filter2 f in EQFilter)
            {
                // All bands get the same five indexes.
                dicIndexCalced[f.FType].FieldInfo.FieldIndex = 0x09;
                dicIndexCalced[f.Freq].FieldInfo.FieldIndex = 0x0A;
                dicIndexCalced[f.Gain].FieldInfo.FieldIndex = 0x02;
                dicIndexCalced[f.QValue].FieldInfo.FieldIndex = 0x0c;
                dicIndexCalced[f.ByPass].FieldInfo.FieldIndex = 0x08;
            } 
            return dicIndexCalced.Values.ToList();
        }
        public override object FillAudioStruct()
        {
            ParamEqualizer2_t aud_struct = new ParamEqualizer2_t(1);
            for (int i = 0; i < EQFilter.Count; i++)
            {
                // The band's packed object must be a Filter_Info3_t, or the cast throws.
                aud_struct.PEQFilter[i] = (Filter_Info3_t)EQFilter[i].FillAudioStruct();
            }

            aud_struct.ByPassAll = Convert.ToByte(ByPassAll.Value);
            int ty = EQType.Value/10==0?EQType.Value%10:EQType.Value%10+3;
            // Type takes the tens digit, and SectionNum is updated to the count actually sent.
            aud_struct.Type=(byte)(EQType.Value/10);
            aud_struct.PEQSectionNum = sendv[ty];
            this.SectionNum.Value = Convert.ToInt32(aud_struct.PEQSectionNum);
            aud_struct.GEQBw = (byte)Bandwidth.Value;
            return aud_struct;
        }

        /// <summary>
        /// Maps by ranges of section count. Type 1 with 15 to 30 sections gives 11. Type 0 with
        /// fewer than 5 sections, any other type, or a count below the lower bound gives 0.
        /// </summary>
        int ConvertToEQType(byte eqType,byte sectionNum)
        {
            switch(eqType)
            {
                case 0x00:
                    if (sectionNum >= 0x05 && sectionNum < 0x08)
                    {
                        return 0;
                    }
                    else if (sectionNum >= 0x08 && sectionNum < 0x0C)
                    {
                        return 1;
                    }
                    else if (sectionNum >= 0x0c)
                    {
                        return 2;
                    }
                    break;

                case 0x01:
                    if (sectionNum >= 0x0a && sectionNum < 0x0f)
                    {
                        return 10;
                    }
                    else if (sectionNum >= 0x0f && sectionNum < 0x1f)
                    {
                        return 11;
                    }
                    else if (sectionNum >= 0x1f)
                    {
                        return 12;
                    }

                    break;
            }
            return 0;
        }

        public override void FillParams(object Aud_struct)
        {
            ParamEqualizer2_t aud_struct = (ParamEqualizer2_t)Aud_struct;
            // Set from the structure first; if assigning EQType runs the handler, SectionNum is
            // replaced by the table value. For example, type 1 with 20 sections becomes EQType 11
            // with a SectionNum of 15.
            SectionNum.Value = Convert.ToInt32(aud_struct.PEQSectionNum);
            EQType.Value = ConvertToEQType(aud_struct.Type, aud_struct.PEQSectionNum);
            for (int i = 0; i < EQFilter.Count; i++)
            {
                EQFilter[i].FillParams(aud_struct.PEQFilter[i]);
            }
            ByPassAll.Value = Convert.ToBoolean(aud_struct.ByPassAll);
           Bandwidth.Value=aud_struct.GEQBw;
        }
    }
}
