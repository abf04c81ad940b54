using Tiger.bas.Core;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// Holds the preset the program is working on.
    /// </summary>
    public static class DevManager
    {
        public static PresetInfo CurrentPresetInfo = new PresetInfo();
    }

    /// <summary>
    /// A preset package: its file name and the voice prompts that go into it with the topology.
    /// </summary>
    public class PresetInfo
    {
        public string FileName;

        public byte[] VoiceTracer = new byte[0];

        /// <summary>
        /// Writes the package from the topology last saved and this preset's voice prompts.
        /// </summary>
        public bool DownloadVoiceTracer()
        {
            return FileTopoConvert.MergeTopoAndVioceTracer(FileName, VoiceTracer);
        }
    }
}
