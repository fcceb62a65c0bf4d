/*
 * Tests SecureInt, SecureFloat and SecureBool. Each must convert back to its plain value and
 * compare, hash and print like that value. Each must also hold bytes that differ from
 * BitConverter's encoding. Reflection reaches a wrapper's node and that node's byte array, so a
 * test can flip bits and then check the fallback reads and how many times the hack event fires.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

// The hack event is static, so test classes must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SecureTypeForUnity.Tests
{
    /// <summary>
    /// Every test that tampers with a SecureInt, SecureFloat or SecureBool stays in this class,
    /// so that no other test can fire the static SecureTypeHackEvent meanwhile.
    /// </summary>
    public class SecureTypesTests
    {
        /// <summary>Reaches the node's stored bytes as a memory editor would.</summary>
        internal static byte[] StoredBytes(object owner)
        {
            // A SecureTypeNodeCrc passed directly is used as is. For a wrapper, its non-public
            // Node field is read first.
            object node = owner;
            if (owner is SecureTypeSingles)
                node = typeof(SecureTypeSingles)
                    .GetField("Node", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
            // The array itself comes back, not a copy, so writes to it change what the node later
            // checks and decrypts.
            return (byte[])typeof(SecureTypeNodeCrc)
                .GetField("Data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(node);
        }

        /// <summary>The payload comes first; the four checksum bytes after it are left out.</summary>
        static bool HoldsPlainBytes(object owner, byte[] plain)
        {
            // Only the first plain.Length bytes are compared, for example four for 5432, so a
            // match would mean the value sits unscrambled.
            return StoredBytes(owner).Take(plain.Length).SequenceEqual(plain);
        }

        [Fact]
        public void SecureInt_StoresScrambledAndReadsBack()
        {
            SecureInt s = 5432;
            int v = s;

            Assert.Equal(5432, v);
            Assert.True(s == 5432);
            Assert.True(s != 1);
            Assert.True(s.Equals(new SecureInt(5432)));
            Assert.Equal(new SecureInt(5432).GetHashCode(), s.GetHashCode());
            Assert.Equal("5432", s.ToString());
            Assert.False(HoldsPlainBytes(s, BitConverter.GetBytes(5432)));
        }

        [Fact]
        public void SecureFloat_StoresScrambledAndReadsBack()
        {
            SecureFloat s = -12.75f;
            float v = s;

            Assert.Equal(-12.75f, v);
            Assert.True(s == -12.75f);
            Assert.True(s != 1f);
            Assert.True(s.Equals(-12.75f));
            Assert.True(s.Equals(new SecureFloat(-12.75f)));
            Assert.Equal(new SecureFloat(-12.75f).GetHashCode(), s.GetHashCode());
            Assert.Equal((-12.75f).ToString(), s.ToString());
            Assert.False(HoldsPlainBytes(s, BitConverter.GetBytes(-12.75f)));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SecureBool_StoresScrambledAndReadsBack(bool value)
        {
            SecureBool s = value;
            bool v = s;

            Assert.Equal(value, v);
            Assert.True(s == value);
            Assert.True(s != !value);
            Assert.True(s.Equals(new SecureBool(value)));
            Assert.False(s.Equals(new SecureBool(!value)));
            Assert.Equal(new SecureBool(value).GetHashCode(), s.GetHashCode());
            Assert.Equal(value.ToString(), s.ToString());
            Assert.False(HoldsPlainBytes(s, BitConverter.GetBytes(value)));
        }

        [Fact]
        public void Tampering_ReadsFallbackAndRaisesEventUntilUnsubscribed()
        {
            int raised = 0;
            ISecureTypeWrapper.SecureTypeEvent onHack = () => raised++;
            // The handler counts firings so the test can assert exactly how many reads were
            // flagged.
            ISecureTypeWrapper.SecureTypeHackEvent += onHack;
            try
            {
                SecureInt i = 5432;
                SecureFloat f = -12.75f;
                SecureBool b = true;
                Assert.True(i == 5432 && f == -12.75f && b);
                Assert.Equal(0, raised);

                // Each wrapper gets a different byte and bit flipped, and every one of these
                // changes must be caught.
                StoredBytes(i)[0] ^= 0x01;
                StoredBytes(f)[1] ^= 0x80;
                StoredBytes(b)[0] ^= 0x10;

                // Each tampered read returns the type's default (0, 0f, false) and fires the event
                // once, three times in all.
                Assert.Equal(0, (int)i);
                Assert.Equal(0f, (float)f);
                Assert.False(b);
                Assert.Equal(3, raised);
                // GetValue gives null rather than a default and fires again, taking the count from
                // three to six.
                Assert.Null(i.GetValue());
                Assert.Null(f.GetValue());
                Assert.Null(b.GetValue());
                Assert.Equal(6, raised);

                // After unsubscribing, the count stops rising, but the read still falls back to 0.
                ISecureTypeWrapper.SecureTypeHackEvent -= onHack;
                Assert.Equal(0, (int)i);
                Assert.Equal(6, raised);
            }
            finally
            {
                // This runs even if an assertion throws, so the handler never stays on the static
                // event into later tests. Removing it a second time does nothing.
                ISecureTypeWrapper.SecureTypeHackEvent -= onHack;
            }
        }
    }
}
