/*
 * Wraps JavaScriptSerializer in the IFormatter interface so that JSON text can be read and written
 * wherever a formatter is expected. Deserialize converts to the type fixed at construction, while
 * Serialize accepts any object. The surrogate, binder and context members ignore assignments and
 * return null or an empty context.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;

namespace JTool.FileSystems.Formatters
{
    public sealed class JsonFormatter : IFormatter
    {
        private readonly JavaScriptSerializer SERIALIZER;
        private readonly Type TYPE;

        public JsonFormatter(Type dataType)
        {
            TYPE = dataType ?? throw new ArgumentNullException(nameof(dataType));
            SERIALIZER = new();
        }

        public ISurrogateSelector SurrogateSelector { get => null; set { } }
        public SerializationBinder Binder { get => null; set { } }
        public StreamingContext Context { get => new(); set { } }

        /// <summary>
        /// Disposing the reader also closes the caller's stream, and the writer in Serialize does
        /// the same.
        /// </summary>
        public object Deserialize(Stream serializationStream)
        {
            using StreamReader reader = new(serializationStream);
            return SERIALIZER.Deserialize(reader.ReadToEnd(), TYPE);
        }

        public void Serialize(Stream serializationStream, object graph)
        {
            using StreamWriter writer = new(serializationStream);
            writer.Write(SERIALIZER.Serialize(graph));
        }
    }
}
