/*
 * Keeps a group's name, gain, mute, type and 16 channel flags, and converts them to and from a
 * GroupCtrl_t structure. InitParam fixes the ranges and builds the flag list, and copying runs
 * InitParam and then SetParamValue. Packing and unpacking move each value field by field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tiger.bas.NetData;
using Tiger.bas.DesignTime;
using Tiger.bas.Core.Topo_S;

namespace Tiger.bas.DspParams
{
    [RelaType(typeof(GroupCtrl_t))]
    public class Grouper : BaseParam
    {
        [Compile(StructFieldIndex = 0x80)]
        public NotifyValue<int> ChanType = new NotifyValue<int>();
        [Compile(StructFieldIndex = 0x01)]
        public List<NotifyValue<bool>> ChanValueList = new List<NotifyValue<bool>>();
        [Compile(StructFieldIndex = 0x02)]
        public NotifyValue<int> Gain = new NotifyValue<int>();
        [Compile(StructFieldIndex = 0x03)]
        public NotifyValue<string> GroupName = new NotifyValue<string>();
        [Compile(StructFieldIndex = 0x04)]
        public NotifyValue<bool> Mute = new NotifyValue<bool>();

        public Grouper()
            : base()
        {

        }

        public override void InitParam()
        {
            // Gain runs from -8400 to 0 and ChanType from 0 to 1; nothing in this class changes
            // these bounds later.
            Gain.Max = 0;
            Gain.Min = -8400;
            Gain.Value = 0;
            ChanType.Min = 0;
            ChanType.Max = 1;
            ChanType.Value = 0;
            Mute.Value =false ;
            GroupName.Value = "";
            ChanValueList = new List<NotifyValue<bool>>();
            // Builds 16 flags, each with Min false and max true.
            for (int i = 0; i < 16; i++)
            {
                ChanValueList.Add(new NotifyValue<bool>());
                ChanValueList[i].Min = false;
                ChanValueList[i].max = true;
                ChanValueList[i].Value = false;
            }
        }
        public Grouper(Grouper param)
            : base(param)
        {
                this.InitParam();

          SetParamValue(param);
        }

        public override void SetParamValue(BaseParam param)
        {
            // A non-Grouper argument makes p null, and the next line throws
            // NullReferenceException.
            Grouper p = param as Grouper;
            GroupName.Value = p.GroupName.Value;
            Gain.Value = p.Gain.Value;
            Mute.Value = p.Mute.Value;
            // The source needs at least 16 flags, or indexing throws.
            for (int i = 0; i < ChanValueList.Count; i++)
            {
                ChanValueList[i].Value = p.ChanValueList[i].Value;
            }
            ChanType.Value = p.ChanType.Value;
        }

        public override object Clone()
        {
            return new Grouper(this);
        }

        public override object FillAudioStruct()
        {
            GroupCtrl_t aud_struct = new GroupCtrl_t(1);
            aud_struct.gainValue = Gain.Value;
            // A name whose UTF-8 form exceeds the structure's name buffer is cut to its length.
            byte[] name = Encoding.UTF8.GetBytes(GroupName.Value);
            // Bytes after the copied name keep what the constructor put in the buffer.
            Array.Copy(name, aud_struct.name, Math.Min(name.Length, aud_struct.name.Length));
            aud_struct.type = ChanType.Value;
            aud_struct.Mute =Convert.ToByte( Mute.Value);
            for (int i = 0; i < ChanValueList.Count; i++)
            {
                // true becomes 1 and false 0; procID must hold at least 16 entries.
                aud_struct.procID[i]=Convert.ToByte(ChanValueList[i].Value);
            }
            return aud_struct;
        }

        public override void FillParams(object Aud_struct)
        {
            GroupCtrl_t aud_struct = (GroupCtrl_t)Aud_struct;
            Gain.Value = aud_struct.gainValue;
            // Strips NUL padding from both ends of the decoded name.
            GroupName.Value = System.Text.Encoding.UTF8.GetString(aud_struct.name).Trim(new char[] { '\0' });
            for (int i = 0; i < ChanValueList.Count; i++)
            {
                // Any nonzero byte reads back as true.
                ChanValueList[i].Value = Convert.ToBoolean(aud_struct.procID[i]);
            }
            ChanType.Value = aud_struct.type;
            Mute.Value = Convert.ToBoolean(aud_struct.Mute);
        }
    }
}
