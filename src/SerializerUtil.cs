/*
 * Turns objects into DataContractSerializer XML bytes and back. Both directions get their
 * serializer from CreateSerializer, which sets the root element name to "Data" and the namespace
 * to empty. Bytes from Serialize are therefore read by Deserialize against that same root name and
 * namespace, for the type given as T.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace ixlaDor
{
    public static class SerializerUtil 
    {
        private static object _Lock = new object();
        public static byte[] Serialize(object instance)
        {
            MemoryStream streamer = new MemoryStream();
            // A null instance is serialized as type object, since it has no runtime type to take.
            DataContractSerializer formatter = CreateSerializer(instance == null ? typeof(object) : instance.GetType());
            formatter.WriteObject(streamer, instance);
            formatter = null;
            return streamer.ToArray();
        }

        public static T Deserialize<T>(byte[] array)
        {
            DataContractSerializer formatter;
            MemoryStream stream = null;
            try
            {
                // A null array makes the MemoryStream constructor throw ArgumentNullException. The
                // finally block closes the stream whether or not ReadObject succeeds.
                stream = new MemoryStream(array);
                formatter = CreateSerializer(typeof(T));
                return (T)formatter.ReadObject(stream);
            }
            finally 
            {                                 
                formatter = null;
                if (stream != null)
                    stream.Close();
                stream = null;
            }            
        }

        private static DataContractSerializer CreateSerializer(Type type)
        {
            return new DataContractSerializer(type, "Data", string.Empty);
        }
    }
}
