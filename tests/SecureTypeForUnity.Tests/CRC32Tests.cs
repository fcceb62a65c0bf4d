/*
 * Checks CRC32.update, which takes a running value, a buffer and a byte count and returns the new
 * running value: fixed results under two seeds, chaining over a split buffer, and the returns for
 * a zero count or bad arguments.
 */
using System.Linq;
using System.Text;
using Xunit;

namespace SecureTypeForUnity.Tests
{
    public class CRC32Tests
    {
        static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void Update_GivesStandardCheckValues()
        {
            var crc = new CRC32();

            Assert.Equal(0xFC891918u, crc.update(0xFFFFFFFF, Check, Check.Length) ^ 0xFFFFFFFF);
            Assert.Equal(0x89A1897Fu, crc.update(0, Check, Check.Length));
        }

        [Fact]
        public void Update_ChainsOverSplitBuffers()
        {
            var crc = new CRC32();
            byte[] second = Check.Skip(4).ToArray();

            // The first four bytes are fed first, and their result seeds the rest. This must equal
            // a single pass over all nine bytes.
            uint chained = crc.update(crc.update(7, Check, 4), second, second.Length);

            Assert.Equal(crc.update(7, Check, Check.Length), chained);
        }

        [Fact]
        public void Update_EdgeSizesAndBadArguments()
        {
            var crc = new CRC32();

            // A zero count returns the seed unchanged. A null buffer or a negative count returns
            // uint.MaxValue.
            Assert.Equal(12345u, crc.update(12345, Check, 0));
            Assert.Equal(uint.MaxValue, crc.update(0, null, 1));
            Assert.Equal(uint.MaxValue, crc.update(0, Check, -1));
        }
    }
}
