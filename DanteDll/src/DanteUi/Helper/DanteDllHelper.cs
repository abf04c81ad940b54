using System;
using DanteDll;

namespace DanteUi.Helper
{
    public class DanteDllHelper
    {
        /// <summary>
        /// The status queries a view sends; each asks for the QueryType reply of the same value.
        /// </summary>
        public enum QueryCmdType
        {
            Interface = (int)QueryType.Interfaces,
            Ifstats = (int)QueryType.Ifstats,
            Manf = (int)QueryType.Manf,
            Version = (int)QueryType.Version,
            Encoding = (int)QueryType.Encoding,
            Srate = (int)QueryType.Samplerate,
            Clock = (int)QueryType.Clock
        }
    }
}
