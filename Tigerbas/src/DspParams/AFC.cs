/*
 * Keeps AFC settings and a list of EQ filters, and converts them to and from an AFC_t structure.
 * InitParam sets defaults and builds one filter per EQNum entry with fixed bounds. Copying goes
 * through InitParam and then SetParamValue. FillAudioStruct and FillParams move the scalars and
 * the per-filter values, capped by both EQNum and the list length. GetAllCompileFiledInfo rewrites
 * the field index of each filter member after the base class collects them.
 */
using System;
using System.Collections.Generic;
using Tiger.bas.NetData;
using Tiger.bas.DesignTime;
using System.Windows;
using Tiger.bas.Core.Topo_S;
using System.Linq;

namespace Tiger.bas.DspParams
{
    [RelaType(typeof(AFC_t))]
    public class AFC :BaseParam
    {
        [Compile(StructFieldIndex = 0x05)]
        public NotifyValue<byte>AFCLevel = new NotifyValue<byte>();
        [Compile(StructFieldIndex = 0x01)]
        public NotifyValue<bool> ByPass = new NotifyValue<bool>();
        /// <summary>
        /// InMixerIndex and AfcMode are neither compiled nor copied, packed or unpacked here.
        /// </summary>
        public NotifyValue<UInt32> InMixerIndex = new NotifyValue<UInt32>();
        public NotifyValue<UInt32> AfcMode = new NotifyValue<UInt32>();
        /// <summary>
        /// Set to 32 by InitParam and packed, but not copied by SetParamValue nor read by
        /// FillParams, so a copy holds 32 and FillParams leaves it as it was.
        /// </summary>
        [Compile]
        public NotifyValue<Int16> FftNum = new NotifyValue<Int16>();
        [Compile]
        public NotifyValue<Int16> EQNum = new NotifyValue<Int16>(); 
        [Compile(StructFieldIndex =0x20)]
        public NotifyValue<Int16> Threshold = new NotifyValue<Int16>(-14000, -2400, -4000);
        [Compile(StructFieldIndex = 0x21)]
        public NotifyValue<Int16> Limiter = new NotifyValue<Int16>(-6000, 0);
        [Compile(StructFieldIndex = 0x23)]
        public NotifyValue<Int16> DetectionTime = new NotifyValue<Int16>(0,1000);
        [Compile(StructFieldIndex = 0x22)]
        public NotifyValue<Boolean> IsEnabled = new NotifyValue<bool>();

        [Compile(StructFieldIndex = 0x07)]
        public NotifyValue<Int16> AFCType = new NotifyValue<Int16>();
        [Compile(StructFieldIndex = 0x0D)]
        public NotifyValue<Boolean> AFCClean = new NotifyValue<bool>();

        [Compile]
        public List<Filter> EQFilter = new List<Filter>();
        public AFC()
            : base()
        {

        }

        public override void InitParam()
        {
            ByPass.Value = true;
            AFCLevel.Value = 0;
            FftNum.Value = 32;
            EQNum.Value =16;
            DetectionTime.Value = 0;
              // Replaces the list; with EQNum set to 16 just above, 16 filters are made.
              EQFilter = new List<Filter>();
              for (int i = 0; i < EQNum.Value; i++)
              {
                  Filter fi = new Filter();
                  // Each filter gets gain -2400 to 600, frequency 20 to 20000 and Q 2 to 400.
                  fi.Gain.Min = -2400;
                  fi.Gain.Max = 600;
                  fi.Freq.Max = 20000;
                  fi.Freq.Min = 20;
                  fi.QValue.Max = 400;
                  fi.QValue.Min = 2;
                  EQFilter.Add(fi);
              }
        }

        /// <summary>
        /// InitParam builds the filter list first, so SetParamValue has the filters to copy into.
        /// </summary>
        public AFC(AFC param)
            : base(param)
        {
            this.InitParam();
            this.SetParamValue(param);
        }

        public override void SetParamValue(BaseParam param)
        {
            AFC p = param as AFC;
            ByPass.Value = p.ByPass.Value;
            AFCLevel.Value = p.AFCLevel.Value;
            AFCType.Value = p.AFCType.Value;
            DetectionTime.Value = p.DetectionTime.Value;
            Threshold.Value = p.Threshold.Value;
            Limiter.Value = p.Limiter.Value;
            // EQNum is copied, but the filter list is not resized to match it.
            EQNum.Value = p.EQNum.Value;
            IsEnabled.Value = p.IsEnabled.Value;
            AFCClean.Value = p.AFCClean.Value;
            // Runs over this object's filters, so the source needs at least as many, or indexing
            // throws ArgumentOutOfRangeException.
            for (int i = 0; i < EQFilter.Count; i++)
            {
                EQFilter[i].SetParamValue(p.EQFilter[i]);
            }
        }

        public override object Clone()
        {
            return new AFC(this);
        }

        public override object FillAudioStruct()
        {
            AFC_t aud_struct = new AFC_t();
            aud_struct.ByPass = Convert.ToByte(ByPass.Value);
            aud_struct.Ns = AFCLevel.Value;
            aud_struct.limiter = Limiter.Value;
            aud_struct.threshold = Threshold.Value;
            aud_struct.EQNum = EQNum.Value;
            aud_struct.FftNum = FftNum.Value;
            aud_struct.Type = AFCType.Value;
            // DetectionTime travels in the Frep field.
            aud_struct.Frep = DetectionTime.Value;

            // The loop follows EQNum, as far as the filter list reaches.
            for (int i = 0; i < aud_struct.EQNum && i < EQFilter.Count; i++)
            {
                Filter fi = EQFilter[i];
                aud_struct.EQ[i].Freq = fi.Freq.Value;
                // Gain and QValue are narrowed by casts to the structure's short and ushort
                // fields.
                aud_struct.EQ[i].Level = (short)fi.Gain.Value;
                aud_struct.EQ[i].QValue = (ushort)fi.QValue.Value;
                aud_struct.EQ[i].FType = (byte)fi.FType.Value;
                aud_struct.EQ[i].ByPass = Convert.ToByte(fi.ByPass.Value);
            }

            return aud_struct;
        }

        public override void FillParams(object Aud_struct)
        {
            AFC_t aud_struct = (AFC_t)Aud_struct;
            // FftNum, IsEnabled and AFCClean are not read from the structure.
            ByPass.Value = Convert.ToBoolean(aud_struct.ByPass);
            AFCLevel.Value = aud_struct.Ns;
            EQNum.Value=aud_struct.EQNum;
            Threshold.Value=aud_struct.threshold;
            Limiter.Value = aud_struct.limiter;
            AFCType.Value = aud_struct.Type;
            DetectionTime.Value = aud_struct.Frep;
            // Stops at the smaller of the structure's EQNum and the list length; for example,
            // EQNum 20 with 16 filters fills 16, and a zero or negative EQNum fills none.
            for (int i = 0; i < aud_struct.EQNum; i++)
            {
                if(i >= EQFilter.Count)
                    break;
                Filter fi = EQFilter[i];
                fi.Freq.Value=aud_struct.EQ[i].Freq;
                fi.Gain.Value=aud_struct.EQ[i].Level;
                fi.QValue.Value=aud_struct.EQ[i].QValue;
                fi.FType.Value=aud_struct.EQ[i].FType;
                fi.ByPass.Value=Convert.ToBoolean(aud_struct.EQ[i].ByPass);
            }
        }
        protected override List<NotifyValueInfo> GetAllCompileFiledInfo()
        {
            List<NotifyValueInfo> infos = base.GetAllCompileFiledInfo();
            // ToDictionary keys on each info's notify value, so a duplicate key throws
            // ArgumentException. Every filter member looked up below must be among the collected
            // infos, or KeyNotFoundException is thrown.
            Dictionary<INotifyValue, NotifyValueInfo> dicIndexCalced = infos.ToDictionary(info => info.Value);

            // filter field index computes
            foreach (Filter f in EQFilter)
            {
                // Every filter gets the same five indexes, whatever its position in the list.
                dicIndexCalced[f.Freq].FieldInfo.FieldIndex = 0x0a;
                dicIndexCalced[f.Gain].FieldInfo.FieldIndex = 0x0b;
                dicIndexCalced[f.QValue].FieldInfo.FieldIndex = 0x0c;
                dicIndexCalced[f.ByPass].FieldInfo.FieldIndex = 0x08;
                dicIndexCalced[f.FType].FieldInfo.FieldIndex = 0x09;
            } 
            return dicIndexCalced.Values.ToList();
        }
    }
}
