/*
 * Runs one pass through blocks, topology file and preset package. Each block is turned into its
 * device structure with FillAudioStruct, and the structures are written as one topology file. The
 * file is read back and its parts are handed to fresh blocks with FillParams.
 */
using System;
using System.Text;
using Tiger.bas.Core;
using Tiger.bas.Core.Topo_S;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;

namespace TigerbasExample
{
    /// <summary>
    /// Saves a topology with an input alias, a master gain and an equalizer type, loads it back,
    /// then writes a .sap package with voice prompts and reads it back.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Returns 1 when fewer than six arguments are given, and 0 after both round trips.
            if (args.Length < 6)
            {
                Console.WriteLine("usage: TigerbasExample.exe TOPOFILE SAPFILE ALIAS MASTERGAIN EQTYPE VOICETEXT");
                return 1;
            }
            Inputter input = new Inputter();
            input.Alias.Value = args[2];
            Gain gain = new Gain();
            // int.Parse throws FormatException on a non-numeric MASTERGAIN or EQTYPE.
            gain.MasterGain.Value = int.Parse(args[3]);
            Equalizer eq = new Equalizer();
            eq.EQType.Value = int.Parse(args[4]);
            // Only Input, Gain and Equalizer are filled; every other block of topo keeps its zero
            // default.
            topomatStruct_t topo = new topomatStruct_t
            {
                Input = (InputCtrl_t)input.FillAudioStruct(),
                Gain = (Gain_t)gain.FillAudioStruct(),
                Equalizer = (ParamEqualizer2_t)eq.FillAudioStruct()
            };
            FileTopoConvert.TopomatToFile(args[0], ref topo);

            topomatStruct_t loaded = FileTopoConvert.FiletoTopomatStruct(args[0]);
            Inputter input2 = new Inputter();
            input2.FillParams(loaded.Input);
            Gain gain2 = new Gain();
            gain2.FillParams(loaded.Gain);
            Equalizer eq2 = new Equalizer();
            eq2.FillParams(loaded.Equalizer);
            // SectionNum was never set on eq, so the value printed is whatever the load filled in.
            Console.WriteLine("{0}: alias {1}, master gain {2}, EQ type {3} with {4} sections", args[0],
                input2.Alias.Value, gain2.MasterGain.Value, eq2.EQType.Value, eq2.SectionNum.Value);

            // VOICETEXT is stored as UTF-8, the same encoding used to print it back below.
            DevManager.CurrentPresetInfo = new PresetInfo { FileName = args[1], VoiceTracer = Encoding.UTF8.GetBytes(args[5]) };
            FileTopoConvert.TopomatToFile(args[1], ref topo);
            byte[] package = FileTopoConvert.GetMergeTopoAndVioceTracer(args[1]);
            // The package is read as a 4-byte voice length in machine byte order, then the
            // topology, then the voice bytes at the end. For example, a 2-byte voice text in a
            // 300-byte package leaves 300 - 4 - 2 = 294 topology bytes.
            int voiceLength = BitConverter.ToInt32(package, 0);
            Console.WriteLine("{0}: {1} topology bytes, voice prompts \"{2}\"", args[1], package.Length - 4 - voiceLength,
                Encoding.UTF8.GetString(package, package.Length - voiceLength, voiceLength));
            return 0;
        }
    }
}
