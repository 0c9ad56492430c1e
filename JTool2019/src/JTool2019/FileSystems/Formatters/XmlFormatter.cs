/*
 * Adapts XmlSerializer to the IFormatter interface for the single type fixed at construction,
 * handing the caller's stream straight to the serializer; the surrogate, binder and context
 * members ignore assignments.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace JTool.FileSystems.Formatters
{
    public sealed class XmlFormatter : IFormatter
    {
        private readonly XmlSerializer SERIALIZER;

        public XmlFormatter(Type dataType)
        {
            if (dataType == null) throw new ArgumentNullException(nameof(dataType));
            SERIALIZER = new(dataType);
        }

        public ISurrogateSelector SurrogateSelector { get => null; set { } }
        public SerializationBinder Binder { get => null; set { } }
        public StreamingContext Context { get => new(); set { } }

        public object Deserialize(Stream serializationStream)
        {
            // The stream is neither wrapped nor disposed here, so it stays open for the caller.
            return SERIALIZER.Deserialize(serializationStream);
        }

        public void Serialize(Stream serializationStream, object graph)
        {
            SERIALIZER.Serialize(serializationStream, graph);
        }
    }
}
