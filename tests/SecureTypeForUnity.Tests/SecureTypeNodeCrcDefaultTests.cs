/*
 * Round-trips values through SecureTypeNodeCrcDefault's Encrypt and Decrypt and tests its
 * CheckHack check. Each built-in value must come back boxed as the same runtime type and compare
 * equal. CheckHack stays false until one stored byte changes. A user struct must also round-trip
 * on a node that last held an int.
 */
using Xunit;

namespace SecureTypeForUnity.Tests
{
    public class SecureTypeNodeCrcDefaultTests
    {
        public static TheoryData<object> BuiltInValues => new TheoryData<object>
        {
            true, (byte)200, 'Z', -1234.5678m, -2.5e300, -12.75f, int.MinValue, long.MinValue,
            (sbyte)-100, (short)-12345, uint.MaxValue, ulong.MaxValue, (ushort)65000,
        };

        [Theory]
        [MemberData(nameof(BuiltInValues))]
        public void EncryptDecrypt_RoundTripsAndDetectsChangedByte(object value)
        {
            var node = new SecureTypeNodeCrcDefault();
            node.Encrypt(value);

            object back = node.Decrypt();
            Assert.IsType(value.GetType(), back);
            Assert.Equal(value, back);
            Assert.False(node.CheckHack());

            // Flipping only the lowest bit of the first stored byte must be enough for CheckHack
            // to report the change.
            SecureTypesTests.StoredBytes(node)[0] ^= 0x01;
            Assert.True(node.CheckHack());
        }

        struct Position { public float X, Y, Z; }

        [Fact]
        public void EncryptDecrypt_RoundTripsStructOutsideBuiltInList_AfterBuiltInValue()
        {
            var node = new SecureTypeNodeCrcDefault();
            // Reusing one node shows that a later Encrypt of a different type replaces what the
            // earlier one stored.
            node.Encrypt(7);
            var position = new Position { X = 1.5f, Y = -2f, Z = 300.25f };
            node.Encrypt(position);

            Assert.Equal(position, node.Decrypt());
            Assert.False(node.CheckHack());
        }
    }
}
