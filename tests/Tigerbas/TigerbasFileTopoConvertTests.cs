/*
 * Writes whole topology and preset files through FileTopoConvert and reads them back, inside a
 * temporary directory. xUnit creates a new class instance for each test, so every test gets its
 * own directory, and Dispose deletes it with its contents. Topology builds the struct from the
 * edited blocks of TigerbasDspParamsTests, so loaded values can be told apart from defaults. The
 * tests cover byte-equal reloading, the preset package layout, rejection of cut or altered files,
 * and reading a file compressed by another zlib.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Tiger.bas.Core;
using Tiger.bas.Core.Topo_S;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using Xunit;

namespace Tests.Tigerbas
{
    public class TigerbasFileTopoConvertTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives a unique name of 32 hex digits with no hyphens.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "tigerbas-" + Guid.NewGuid().ToString("N"));

        public TigerbasFileTopoConvertTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        static topomatStruct_t Topology()
        {
            return new topomatStruct_t
            {
                Input = (InputCtrl_t)TigerbasDspParamsTests.Edited<Inputter>().FillAudioStruct(),
                Gain = (Gain_t)TigerbasDspParamsTests.Edited<Gain>().FillAudioStruct(),
                Gate = (Gate_t)TigerbasDspParamsTests.Edited<Gate>().FillAudioStruct(),
                Inverted = (Inverted_t)TigerbasDspParamsTests.Edited<Inverter>().FillAudioStruct(),
                Aec = (AEC_t)TigerbasDspParamsTests.Edited<AEC>().FillAudioStruct(),
                Afc = (AFC_t)TigerbasDspParamsTests.Edited<AFC>().FillAudioStruct(),
                Equalizer = (ParamEqualizer2_t)TigerbasDspParamsTests.Edited<Equalizer>().FillAudioStruct(),
                SignalGen = (SignalGen_t)TigerbasDspParamsTests.Edited<GEN>().FillAudioStruct(),
                Group = (GroupCtrl_t)TigerbasDspParamsTests.Edited<Grouper>().FillAudioStruct(),
                Dca = (DCACtrl_t)TigerbasDspParamsTests.Edited<DCAer>().FillAudioStruct(),
                Output = (OutputCtrl_t)TigerbasDspParamsTests.Edited<SystemMute>().FillAudioStruct(),
            };
        }

        [Fact]
        public void SavedTopologyLoadsBackEqual()
        {
            string file = Path.Combine(dir, "a.topo");
            topomatStruct_t topo = Topology();
            // TopomatToFile takes the struct by ref and reports success as its result.
            Assert.True(FileTopoConvert.TopomatToFile(file, ref topo));

            topomatStruct_t back = FileTopoConvert.FiletoTopomatStruct(file);
            // Whole structs are compared as bytes first; then two edited values, the alias and
            // filter 3's gain, are decoded again to show the fields landed in the right places.
            Assert.Equal(topo.ToBytes(), back.ToBytes());
            Inputter input = new Inputter();
            input.FillParams(back.Input);
            Assert.Equal("Mic A", input.Alias.Value);
            AFC afc = new AFC();
            afc.FillParams(back.Afc);
            Assert.Equal(-300, afc.EQFilter[3].Gain.Value);
        }

        [Fact]
        public void PresetPackageCarriesTopologyAndVoicePrompts()
        {
            string file = Path.Combine(dir, "p.sap");
            byte[] voice = new byte[100000];
            // A seeded Random makes the 100000 voice bytes the same on every run.
            // CurrentPresetInfo is static and links this file name to that voice data.
            new Random(1).NextBytes(voice);
            DevManager.CurrentPresetInfo = new PresetInfo { FileName = file, VoiceTracer = voice };
            topomatStruct_t topo = Topology();
            FileTopoConvert.TopomatToFile(file, ref topo);

            byte[] package = FileTopoConvert.GetMergeTopoAndVioceTracer(file);
            byte[] topoBytes = topo.ToBytes();
            // Package layout: an Int32 voice length, then the topology bytes, then the voice
            // bytes.
            Assert.Equal(voice.Length, BitConverter.ToInt32(package, 0));
            Assert.Equal(topoBytes, package.Skip(4).Take(topoBytes.Length));
            Assert.Equal(voice, package.Skip(4 + topoBytes.Length));
        }

        [Theory]
        [InlineData(3)]
        [InlineData(0)]
        public void ReadRejectsShortFilesAndWrongLengthHeaders(int keep)
        {
            string file = Path.Combine(dir, "bad.topo");
            topomatStruct_t topo = Topology();
            FileTopoConvert.TopomatToFile(file, ref topo);
            byte[] bytes = File.ReadAllBytes(file);
            // Keeping 3 bytes leaves less than the 4-byte length prefix. Adding 1 to byte 2 raises
            // the little-endian stated length by 65536, so it no longer matches the data. Either
            // case must throw InvalidDataException.
            if (keep > 0)
                bytes = bytes.Take(keep).ToArray();
            else
                bytes[2]++;
            File.WriteAllBytes(file, bytes);
            Assert.Throws<InvalidDataException>(() => FileTopoConvert.FiletoTopomatStruct(file));
        }

        [Fact]
        public void ReadsAFileWrittenByAnotherZlib()
        {
            // Length prefix and python3 zlib.compress(data, 9) of the data below.
            byte[] file = {
                0xbe, 0x00, 0x00, 0x00, 0x78, 0xda, 0x2b, 0x2f, 0xca, 0x2c, 0x29, 0x49, 0xcd, 0x53, 0x48, 0xaa, 0x54, 0x48, 0xcc, 0xcb,
                0x2f, 0xc9, 0x48, 0x2d, 0x52, 0xa8, 0xca, 0xc9, 0x4c, 0xb2, 0x56, 0x28, 0x1f, 0x48, 0x09, 0x06, 0x46, 0x26, 0x66, 0x16,
                0x56, 0x36, 0x76, 0x0e, 0x4e, 0x2e, 0x6e, 0x1e, 0x5e, 0x3e, 0x7e, 0x01, 0x41, 0x21, 0x61, 0x11, 0x51, 0x31, 0x71, 0x09,
                0x49, 0x29, 0x69, 0x19, 0x59, 0x39, 0x79, 0x05, 0x45, 0x25, 0x65, 0x15, 0x55, 0x35, 0x75, 0x00, 0x6a, 0x4e, 0x3a, 0xab };
            // 25 bytes repeated 6 times plus 40 counter bytes make 190 bytes, which is the 0xbe in
            // the file's length prefix.
            byte[] data = Enumerable.Repeat(Encoding.ASCII.GetBytes("written by another zlib; "), 6).SelectMany(b => b)
                .Concat(Enumerable.Range(0, 40).Select(i => (byte)i)).ToArray();
            string path = Path.Combine(dir, "fixture.sap");
            File.WriteAllBytes(path, file);
            // A file compressed by a different zlib must come back as exactly the original bytes.
            Assert.Equal(data, FileTopoConvert.GetMergeTopoAndVioceTracer(path));
        }
    }
}
