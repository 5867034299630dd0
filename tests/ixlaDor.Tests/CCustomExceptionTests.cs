/*
 * Round-trips a CCustomException through BinaryFormatter and checks that the error id, source,
 * message and parameter array all survive.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace ixlaDor.Tests
{
    public class CCustomExceptionTests
    {
        [Fact]
        public void SerializationRoundTripKeepsIdSourceMessageAndParameters()
        {
            // The message keeps its {0} placeholder unformatted, and the parameters are stored
            // apart from it.
            CCustomException original = new CCustomException(0x805, "Monitor", "Battery {0} lost", new[] { "7", "B" });
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();

            formatter.Serialize(stream, original);
            // Rewind the stream so Deserialize reads from the first serialized byte.
            stream.Position = 0;
            CCustomException copy = (CCustomException)formatter.Deserialize(stream);

            Assert.Equal(0x805u, copy.ErrorID);
            Assert.Equal("Monitor", copy.Source);
            Assert.Equal("Battery {0} lost", copy.Message);
            Assert.Equal(new[] { "7", "B" }, copy.exParameter);
        }
    }
}
