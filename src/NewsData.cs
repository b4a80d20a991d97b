/*
 * Per-window state of a news form, where only the linker channel and symbol go to and from JSON
 * layout data; the feed, window id and frame handle live only while the window runs.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Syndication;
using System.IO;
using System.Text;

namespace NewsAddin
{
    [DataContract]
    public class NewsData
    {
        [DataMember]
        public int LinkerChannel { get; set; }

        [DataMember]
        public string Symbol { get; set; }

        public SyndicationFeed Feed { get; set; }
        public int Id { get; set; }
        public System.IntPtr FrameHandle { get; set; }

        /// <summary>
        /// Copies just the two serialized members from the parsed JSON; any parse failure returns
        /// false and leaves the current values unchanged.
        /// </summary>
        public bool Load(string props)
        {
            bool result = true;
            try
            {
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(NewsData));
                var mStream = new MemoryStream(Encoding.UTF8.GetBytes(props));
                var loaded = (NewsData)jsonSerializer.ReadObject(mStream);
                this.LinkerChannel = loaded.LinkerChannel;
                this.Symbol = loaded.Symbol;

            }
            catch
            {
                result = false;
            }
            return result;
        }

        public string Save()
        {
            var jsonSerializer = new DataContractJsonSerializer(typeof(NewsData));
            var mStream = new MemoryStream();
            jsonSerializer.WriteObject(mStream, this);
            // The JSON is returned as UTF-8 text, the encoding Load reads.
            return Encoding.UTF8.GetString(mStream.ToArray());
        }
    }
}
