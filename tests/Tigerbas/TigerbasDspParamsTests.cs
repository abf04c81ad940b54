/*
 * Checks that the DSP parameter blocks convert to their marshalled structs and back without loss.
 * Edits maps each block type to changes away from its defaults, and Raw marshals a struct to bytes
 * so whole structs can be compared byte by byte. The theories over Blocks check three things: an
 * edited block writes bytes unlike a fresh one, a fresh block reading those bytes writes them back
 * unchanged, and a clone writes the same bytes. The facts pin specific rules: name truncation,
 * equalizer section counts, bypass clearing, DCA gain bounds, inputter gain range and sensitivity,
 * and the struct field indices read through NotifyData by reflection. Edited is also used to build
 * the topology in the file tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Tiger.bas.Core;
using Tiger.bas.Core.Topo_S;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using Xunit;

namespace Tests.Tigerbas
{
    public class TigerbasDspParamsTests
    {
        /// <summary>
        /// Marshals the boxed struct into an unmanaged buffer of Marshal.SizeOf bytes and copies it
        /// out, freeing the buffer in finally; nested arrays are then compared as plain bytes.
        /// </summary>
        internal static byte[] Raw(object st)
        {
            int n = Marshal.SizeOf(st);
            IntPtr p = Marshal.AllocHGlobal(n);
            try
            {
                Marshal.StructureToPtr(st, p, false);
                byte[] b = new byte[n];
                Marshal.Copy(p, b, 0, n);
                return b;
            }
            finally { Marshal.FreeHGlobal(p); }
        }

        // Values other than each block's defaults, for every field its FillAudioStruct writes.
        static readonly Dictionary<Type, Action<BaseParam>> Edits = new Dictionary<Type, Action<BaseParam>>
        {
            { typeof(AEC), b => { var p = (AEC)b; p.ByPass.Value = false; p.AECLevel.Value = 1200; p.AECNsLevel.Value = 3; } },
            { typeof(AFC), b => { var p = (AFC)b; p.ByPass.Value = false; p.AFCLevel.Value = 2; p.Threshold.Value = -5000; p.Limiter.Value = -100;
                p.AFCType.Value = 1; p.DetectionTime.Value = 500; var f = p.EQFilter[3]; f.Freq.Value = 1000; f.Gain.Value = -300;
                // The filter's ByPass is set after its other fields; in FilterEditsClearTheBypass,
                // setting a Filter's FType clears ByPass, so setting it earlier here would not
                // keep it.
                f.QValue.Value = 50; f.FType.Value = 2; f.ByPass.Value = true; p.EQFilter[15].Freq.Value = 90; } },
            { typeof(DCAer), b => { var p = (DCAer)b; p.ChanType.Value = 1; p.Gain.Value = 50; p.DCAName.Value = "Hall"; p.Mute.Value = true; p.ChanValueList[31].Value = true; } },
            { typeof(Equalizer), b => { var p = (Equalizer)b; p.EQType.Value = 11; p.Bandwidth.Value = 3; p.EQFilter[2].Gain.Value = 600;
                // ByPassAll is set last because editing any filter's gain clears it, as
                // FilterEditsClearTheBypass shows. Index 30 is the highest of the 31 filters
                // counted in CompileFieldsCarryTheirStructFieldIndices.
                p.EQFilter[30].FType.Value = 7; p.ByPassAll.Value = true; } },
            { typeof(Filter), b => { var p = (Filter)b; p.Freq.Value = 100; p.Gain.Value = -600; p.QValue.Value = 30; p.SubType.Value = TBQ_Type.bqHighShelf; p.ByPass.Value = true; } },
            { typeof(Filter2), b => { var p = (Filter2)b; p.Freq.Value = 100; p.Gain.Value = -600; p.QValue.Value = 30; p.FType.Value = 3; p.ByPass.Value = true; } },
            { typeof(Gain), b => { var p = (Gain)b; p.Mute.Value = true; p.MasterGain.Value = -300; p.CHanGain.Value = 200; } },
            { typeof(Gate), b => { var p = (Gate)b; p.Bypass.Value = false; p.GAttack.Value = 10; p.GDecay.Value = 200; p.GHold.Value = 50; p.GThresHold.Value = -400; } },
            { typeof(GEN), b => { var p = (GEN)b; p.Avail.Value = true; p.SignalGenType.Value = GenType.PinkNoise; p.SignalGenAttr.Freq.Value = 440; p.SignalGenAttr.Level.Value = -2000; } },
            { typeof(Grouper), b => { var p = (Grouper)b; p.ChanType.Value = 1; p.Gain.Value = -600; p.GroupName.Value = "Grp"; p.Mute.Value = true; p.ChanValueList[15].Value = true; } },
            { typeof(Inputter), b => { var p = (Inputter)b; p.Alias.Value = "Mic A"; p.IType.Value = InputType.Mic; p.Mute.Value = true; p.ChanGain.Value = -120;
                // Sensitivity 30 shows up as DisSensitivity -6, since the display value is 24
                // minus Sensitivity (see InputterKeepsSensitivityAndItsDisplayInStep).
                p.Phant.Value = true; p.Sensitivity.Value = 30; p.Invert.Value = true; p.Voice.Value = true; p.Tel.Value = true; p.IsPre.Value = true;
                p.PitBypass.Value = true; p.PitMul.Value = 120; p.GainRange[0].Value = -3000; p.GainRange[1].Value = 600;
                p.Sensitivitys[5].Value = 12; p.LinePhants[4].Value = true; p.ChnType.Value = 2; } },
            { typeof(Inverter), b => { ((Inverter)b).Inverted.Value = false; } },
            { typeof(SystemMute), b => { ((SystemMute)b).Mute.Value = true; } },
        };

        /// <summary>
        /// Throws KeyNotFoundException for any type that has no entry in Edits.
        /// </summary>
        internal static T Edited<T>() where T : BaseParam, new()
        {
            T b = new T();
            Edits[typeof(T)](b);
            return b;
        }

        // Every block, each with its edits.
        public static IEnumerable<object[]> Blocks => Edits.Keys.Select(t => new object[] { t });

        [Theory]
        [MemberData(nameof(Blocks))]
        public void WhatABlockWritesReadsBackIntoAFreshBlock(Type type)
        {
            BaseParam block = (BaseParam)Activator.CreateInstance(type);
            Edits[type](block);
            byte[] written = Raw(block.FillAudioStruct());
            // Without this check, a round trip that carried none of the edits would still pass,
            // since both sides would just write defaults.
            Assert.NotEqual(Raw(((BaseParam)Activator.CreateInstance(type)).FillAudioStruct()), written);

            BaseParam fresh = (BaseParam)Activator.CreateInstance(type);
            // The fresh block reads a newly filled struct, not the bytes, and must then write
            // exactly the same bytes as the edited block.
            fresh.FillParams(block.FillAudioStruct());
            Assert.Equal(written, Raw(fresh.FillAudioStruct()));
        }

        [Theory]
        [MemberData(nameof(Blocks))]
        public void CloneWritesWhatTheSourceWrites(Type type)
        {
            BaseParam block = (BaseParam)Activator.CreateInstance(type);
            Edits[type](block);
            // Only the written struct is compared, so this theory does not cover fields that
            // FillAudioStruct leaves out; ClonesCopyWhatSetParamValueCopies covers some of those.
            Assert.Equal(Raw(block.FillAudioStruct()), Raw(((BaseParam)block.Clone()).FillAudioStruct()));
        }

        [Fact]
        public void ClonesCopyWhatSetParamValueCopies()
        {
            AFC afc = Edited<AFC>();
            // These values are set outside Edits, so the clone must copy them by other means than
            // the struct round trip.
            afc.IsEnabled.Value = true;
            afc.AFCClean.Value = true;
            AFC afcCopy = (AFC)afc.Clone();
            // The expected values are boxed with the same types as the properties (byte for
            // AFCLevel, short for AFCType and DetectionTime), because a boxed int 2 is not equal
            // to a boxed byte 2.
            Assert.Equal(new object[] { false, (byte)2, (short)1, (short)500, true, true },
                new object[] { afcCopy.ByPass.Value, afcCopy.AFCLevel.Value, afcCopy.AFCType.Value, afcCopy.DetectionTime.Value,
                    afcCopy.IsEnabled.Value, afcCopy.AFCClean.Value });

            Gate gate = Edited<Gate>();
            gate.GDepth.Value = 500;
            Assert.Equal(500, ((Gate)gate.Clone()).GDepth.Value);

            Inputter input = Edited<Inputter>();
            input.ChnnIndex = 4;
            Inputter copy = (Inputter)input.Clone();
            Assert.Equal(4, copy.ChnnIndex);
            Assert.Equal("Mic A", copy.Alias.Value);
            Assert.Equal(30, copy.Sensitivity.Value);
            // Only Sensitivity 30 was set, so -6 here shows the clone rebuilt the display value:
            // 24 - 30.
            Assert.Equal(-6, copy.DisSensitivity.Value);
            Assert.Equal(12, copy.Sensitivitys[5].Value);
            Assert.True(copy.LinePhants[4].Value);
            Assert.Equal((short)120, copy.PitMul.Value);
        }

        [Fact]
        public void AfcWritesNoMoreFiltersThanItHolds()
        {
            AFC_t st = (AFC_t)Edited<AFC>().FillAudioStruct();
            // EQNum 20 is more than the 16 filters the block holds. Reading must not fail on it,
            // and the written struct must match st byte for byte, count included.
            st.EQNum = 20;
            AFC back = new AFC();
            back.FillParams(st);
            Assert.Equal(Raw(st), Raw(back.FillAudioStruct()));
        }

        [Fact]
        public void NamesLongerThanTheirBufferAreCutToIt()
        {
            // 'n' is one byte in ASCII, so 32 characters fill the 32 bytes kept. Each of the three
            // name fields below is cut the same way.
            string name = new string('n', 40), cut = name.Substring(0, 32);
            DCAer dca = new DCAer();
            dca.DCAName.Value = name;
            DCAer dcaBack = new DCAer();
            dcaBack.FillParams(dca.FillAudioStruct());
            Assert.Equal(cut, dcaBack.DCAName.Value);

            Grouper group = new Grouper();
            group.GroupName.Value = name;
            Grouper groupBack = new Grouper();
            groupBack.FillParams(group.FillAudioStruct());
            Assert.Equal(cut, groupBack.GroupName.Value);

            Inputter input = new Inputter();
            input.Alias.Value = name;
            Inputter inputBack = new Inputter();
            inputBack.FillParams(input.FillAudioStruct());
            Assert.Equal(cut, inputBack.Alias.Value);
        }

        [Theory]
        [InlineData(2, 12, 0)]
        [InlineData(11, 15, 1)]
        public void EqualizerTypeGivesSectionCountAndReadsBack(int eqType, int sections, byte structType)
        {
            Equalizer eq = new Equalizer();
            eq.EQType.Value = eqType;
            Assert.Equal(sections, eq.SectionNum.Value);

            ParamEqualizer2_t st = (ParamEqualizer2_t)eq.FillAudioStruct();
            Assert.Equal(structType, st.Type);
            Assert.Equal(sections, st.PEQSectionNum);
            Equalizer back = new Equalizer();
            back.FillParams(st);
            Assert.Equal(eqType, back.EQType.Value);
        }

        [Fact]
        public void FilterEditsClearTheBypass()
        {
            // A new Filter starts bypassed and a change of FType clears ByPass. On Filter2, FType
            // leaves ByPass set and a QValue change clears it.
            Filter f = new Filter();
            Assert.True(f.ByPass.Value);
            f.FType.Value = 5;
            Assert.False(f.ByPass.Value);

            Filter2 f2 = new Filter2();
            f2.FType.Value = 5;
            Assert.True(f2.ByPass.Value);
            f2.QValue.Value = 10;
            Assert.False(f2.ByPass.Value);

            Equalizer eq = new Equalizer();
            eq.ByPassAll.Value = true;
            eq.EQFilter[7].Gain.Value = 300;
            Assert.False(eq.ByPassAll.Value);
        }

        [Fact]
        public void FilterReadsUnknownDeviceTypesAsVariableQ2()
        {
            Filter f = new Filter();
            // The written subtype is not mapped back when read, so it returns as bqVariableQ2 and
            // the round trip loses bqAllpass2nd.
            f.SubType.Value = TBQ_Type.bqAllpass2nd;
            Filter back = new Filter();
            back.FillParams(f.FillAudioStruct());
            Assert.Equal(TBQ_Type.bqVariableQ2, back.SubType.Value);
        }

        [Fact]
        public void GenTurnedOffResetsItsType()
        {
            GEN gen = new GEN();
            gen.Avail.Value = true;
            gen.SignalGenType.Value = GenType.Sine;
            // Turning Avail off after Sine was chosen resets SignalGenType to None.
            gen.Avail.Value = false;
            Assert.Equal(GenType.None, gen.SignalGenType.Value);
        }

        [Fact]
        public void DcaGainBoundsFollowChanType()
        {
            DCAer dca = new DCAer();
            dca.ChanType.Value = 1;
            Assert.Equal(new[] { 0, 100 }, new[] { dca.Gain.Min, dca.Gain.Max });
            dca.ChanType.Value = 3;
            Assert.Equal(new[] { -7200, 1200 }, new[] { dca.Gain.Min, dca.Gain.Max });

            DCACtrl_t st = (DCACtrl_t)dca.FillAudioStruct();
            // With the struct's type forced to 0, FillParams must apply the bounds again; the
            // result is 0..100, as for ChanType 1, not the -7200..1200 left by ChanType 3.
            st.type = 0;
            dca.FillParams(st);
            Assert.Equal(new[] { 0, 100 }, new[] { dca.Gain.Min, dca.Gain.Max });
        }

        [Fact]
        public void InputterReplacesAReversedGainRangeWithTheFullRange()
        {
            Inputter input = new Inputter();
            // A reversed range (600 above -600) is written as the full range -7200..1200. An equal
            // pair (500, 500) read back is also replaced by the full range. GainRange[0] is set to
            // 0 first, so the final values must come from FillParams.
            input.GainRange[0].Value = 600;
            input.GainRange[1].Value = -600;
            InputCtrl_t st = (InputCtrl_t)input.FillAudioStruct();
            Assert.Equal(new short[] { -7200, 1200 }, new[] { st.GainMin, st.GainMax });

            st.GainMin = 500;
            st.GainMax = 500;
            Inputter back = new Inputter();
            back.GainRange[0].Value = 0;
            back.FillParams(st);
            Assert.Equal(new short[] { -7200, 1200 }, new[] { back.GainRange[0].Value, back.GainRange[1].Value });
        }

        [Fact]
        public void InputterKeepsSensitivityAndItsDisplayInStep()
        {
            Inputter input = new Inputter();
            // DisSensitivity = 24 - Sensitivity in every step: 54 gives -30, a display of 0 gives
            // 24, and a struct Sensitivity of 10 gives a display of 14.
            input.Sensitivity.Value = 54;
            Assert.Equal(-30, input.DisSensitivity.Value);
            input.DisSensitivity.Value = 0;
            Assert.Equal(24, input.Sensitivity.Value);

            InputCtrl_t st = (InputCtrl_t)input.FillAudioStruct();
            st.IHWAttr.LineAttr.Sensitivity = 10;
            input.FillParams(st);
            Assert.Equal(14, input.DisSensitivity.Value);
        }

        static List<NotifyValueInfo> Infos(BaseParam block)
        {
            // Calls NotifyData's non-public instance method GetAllCompileFiledInfo by reflection;
            // if it is renamed or its binding changes, GetMethod returns null and Invoke throws.
            MethodInfo m = typeof(NotifyData).GetMethod("GetAllCompileFiledInfo", BindingFlags.NonPublic | BindingFlags.Instance);
            return (List<NotifyValueInfo>)m.Invoke(block, null);
        }

        static int Index(List<NotifyValueInfo> infos, INotifyValue v)
        {
            // Entries are matched by object identity, and Single throws if zero entries, or more
            // than one, hold the given value.
            return infos.Single(i => ReferenceEquals(i.Value, v)).FieldInfo.FieldIndex;
        }

        [Fact]
        public void CompileFieldsCarryTheirStructFieldIndices()
        {
            AFC afc = new AFC();
            List<NotifyValueInfo> infos = Infos(afc);
            // AFC has 10 top-level entries plus 6 per filter across 16 filters. Filter entries use
            // indices relative to their filter, so EQFilter[15] still gets 0x08 to 0x0c.
            Assert.Equal(10 + 16 * 6, infos.Count);
            Assert.Equal(0x20, Index(infos, afc.Threshold));
            Assert.Equal(0x01, Index(infos, afc.ByPass));
            Assert.Equal(new[] { 0x0a, 0x0b, 0x0c, 0x08, 0x09 }, new INotifyValue[] { afc.EQFilter[15].Freq, afc.EQFilter[15].Gain,
                afc.EQFilter[15].QValue, afc.EQFilter[15].ByPass, afc.EQFilter[15].FType }.Select(v => Index(infos, v)));

            Equalizer eq = new Equalizer();
            infos = Infos(eq);
            // 3 top-level entries plus 5 per filter across 31 filters; the Equalizer's filter
            // order differs from AFC's (here Gain is 0x02, not 0x0b).
            Assert.Equal(3 + 31 * 5, infos.Count);
            Assert.Equal(0x04, Index(infos, eq.EQType));
            Assert.Equal(new[] { 0x09, 0x0a, 0x02, 0x0c, 0x08 }, new INotifyValue[] { eq.EQFilter[0].FType, eq.EQFilter[0].Freq,
                eq.EQFilter[0].Gain, eq.EQFilter[0].QValue, eq.EQFilter[0].ByPass }.Select(v => Index(infos, v)));

            GEN gen = new GEN();
            infos = Infos(gen);
            // The nested SignalGenAttr fields take the next indices, 3 and 4, after Avail and
            // SignalGenType.
            Assert.Equal(new[] { 1, 2, 3, 4 }, new INotifyValue[] { gen.Avail, gen.SignalGenType, gen.SignalGenAttr.Freq,
                gen.SignalGenAttr.Level }.Select(v => Index(infos, v)));

            Inputter input = new Inputter();
            infos = Infos(input);
            // Each array element has its own index: Sensitivitys[5] is 34 and GainRange[1] is 18.
            Assert.Equal(34, Index(infos, input.Sensitivitys[5]));
            Assert.Equal(18, Index(infos, input.GainRange[1]));
        }
    }
}
