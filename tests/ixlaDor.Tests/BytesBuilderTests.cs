using Xunit;

namespace ixlaDor.Tests
{
    public class BytesBuilderTests
    {
        [Fact]
        public void HexStringAddFollowsItsOrderArgumentNotTheProperty()
        {
            BytesBuilder builder = new BytesBuilder();

            builder.Add("0102", true, false);
            builder.Add("0304", true, true);

            Assert.Equal(new byte[] { 0x01, 0x02, 0x04, 0x03 }, builder.GetBytes());
        }
    }
}
