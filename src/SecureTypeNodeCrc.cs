using System;
using UnityEngine;

namespace SecureTypeForUnity
{
    /// <summary>
    /// CRC安全功能节点的抽象类
    /// </summary>
    [System.Serializable]
    public abstract class SecureTypeNodeCrc : ISecureTypeNode
    {
        /// <summary>
        /// crc效验的密钥长度
        /// </summary>
        const int kCRCVerifyingKeySize = 4;

        /// <summary>
        /// crc对象
        /// </summary>
        static CRC32 crc = new CRC32();
        /// <summary>
        /// 静态随机数对象
        /// </summary>
        static System.Random CrcRandom = new System.Random();

        /// <summary>
        /// 待缓存加密后的数据
        /// </summary>
        [SerializeField, HideInInspector] protected byte[] Data;

        /// <summary>
        /// 从任意类型的数据转换成byte[]
        /// </summary>
        /// <param name="obj">需要转换的数据</param>
        /// <returns>转换后的byte[]类型数据</returns>
        protected abstract byte[] ObjectToByteArray(System.Object obj);
        /// <summary>
        /// 从byte[]类型的数据转换成原始类型
        /// </summary>
        /// <param name="bytarr">需要转换的byte[]类型数据</param>
        /// <returns>转换后的数据</returns>
        protected abstract System.Object ByteArrayToObject(byte[] bytarr);

        /// <summary>
        /// 保存已经计算的crc效验和
        /// </summary>
        [HideInInspector, SerializeField]
        protected int uiCrc_accum = CrcRandom.Next(0, 99);

        /// <summary>
        /// 保存根据结果生成byte[]类型数据的crc效验和
        /// </summary>
        [HideInInspector, SerializeField]
        protected int verifying_key = -1;

        /// <summary>
        /// 保存byte[]转换成原始类型的密钥
        /// </summary>
        [SerializeField, HideInInspector]
        protected byte[] Key = new byte[2];

        /// <summary>
        /// 构造函数
        /// </summary>
        public SecureTypeNodeCrc()
        {
            // Both nibble keys lie in 5..13, so each XOR alters the low four bits of a nibble.
            // Example: nibble 0x3 with key 9 gives 0xA.
            Key[0] = (byte)CrcRandom.Next(5, 14);
            Key[1] = (byte)CrcRandom.Next(5, 14);
        }

        /// <summary>
        /// 根据byte[]类型的数据生成crc效验和
        /// </summary>
        /// <param name="in_buffer">输入byte[]类型原始数据</param>
        /// <param name="in_buffer_length">原始数据的长度</param>
        /// <returns>生成的crc效验和</returns>
        uint MakeVerifyingKey(byte[] in_buffer, int in_buffer_length)
        {
            // uiCrc_accum is a per-node random seed in 0..98, so equal values in different nodes
            // get different checksums.
            return crc.update(Convert.ToUInt32(uiCrc_accum), in_buffer, in_buffer_length);
        }

        /// <summary>
        /// 加密数据
        /// </summary>
        /// <param name="origin_object">待加密的数据</param>
        public void Encrypt(object origin_object)
        {
            // The serializer also sets types_numbering and object_size, which decryption later
            // relies on.
            byte[] working_buffer = ObjectToByteArray(origin_object);
            int size = working_buffer.Length;

            // Four spare bytes follow the payload; CheckHack writes the checksum into them.
            Data = new byte[size + kCRCVerifyingKeySize];
            for (int i = 0, j = size - 1; i < size; ++i, --j)
            {
                // The payload is reversed and nibble-swapped. Example: with keys 9 and 6, byte
                // 0x12 becomes ((2^9)<<4)|(1^6) = 0xB7.
                Data[j] = (byte)(((working_buffer[i] & 0xf ^ Key[0]) << 4)
                    | (((working_buffer[i] & 0xf0) >> 4) ^ Key[1]));
            }

            // The checksum covers only the scrambled payload, not the four trailing bytes.
            verifying_key = (int)MakeVerifyingKey(this.Data, size);
        }

        /// <summary>
        /// Each entry is a shared output buffer indexed by payload size; only sizes 1, 2, 4, 8 and
        /// 16 exist. Any other size gets a fresh buffer.
        /// </summary>
        static byte[][] static_out_bf = 
        {
            null, 
            new byte[1], 	
            new byte [2], 	
            null, 
            new byte [4], 	
            null, 
            null, 
            null, 
            new byte [8], 	
            null, 
            null, 
            null, 
            null, 
            null, 
            null, 
            null, 
            new byte [16] 	
	    };

        /// <summary>
        /// 解密加密过的数据
        /// </summary>
        /// <returns>解密后的原始数据</returns>
        public System.Object Decrypt()
        {
            // The returned buffer is shared and overwritten by the next decrypt of the same size,
            // so it is converted under the same lock that fills it.
            lock (static_out_bf) return ByteArrayToObject(DecryptData());
        }

        /// <summary>
        /// 解密为bool类型的数据
        /// </summary>
        /// <returns>解密后的原始bool类型数据</returns>
        public bool DecryptBool()
        {
            lock (static_out_bf) return BitConverter.ToBoolean(DecryptData(), 0);
        }

        /// <summary>
        /// 解密为float类型的数据
        /// </summary>
        /// <returns>解密后的原始float类型数据</returns>
        public float DecryptFloat()
        {
            lock (static_out_bf) return BitConverter.ToSingle(DecryptData(), 0);
        }

        /// <summary>
        /// 解密为int类型的数据
        /// </summary>
        /// <returns>解密后的原始int类型数据</returns>
        public int DecryptInt()
        {
            lock (static_out_bf) return BitConverter.ToInt32(DecryptData(), 0);
        }

        /// <summary>
        /// 解密数据
        /// </summary>
        /// <returns>解密后的数据</returns>
        byte[] DecryptData()
        {
            // The payload size excludes the checksum tail, so a 4-byte int gives datasize 4.
            int datasize = Data.Length - kCRCVerifyingKeySize;
            byte[] buffer;
            // The lock guards the shared buffer while it is filled. The callers hold it too until
            // they have converted the buffer.
            lock (static_out_bf)
            {
                buffer = (datasize < static_out_bf.Length ? static_out_bf[datasize] : null) ?? new byte[datasize];
                for (int i = 0, j = datasize - 1; i < datasize; ++i, --j)
                {
                    // This undoes Encrypt: the keys swap roles and the reversal is applied again.
                    // Example: 0xB7 with keys 9 and 6 gives 0x12.
                    buffer[j] = (byte)(((Data[i] & 0xf ^ Key[1]) << 4)
                        | (((Data[i] & 0xf0) >> 4) ^ Key[0]));
                }
            }
            return buffer;
        }

        /// <summary>
        /// 检测内存是否被修改过
        /// </summary>
        /// <returns>状态，true为修改过，false为未修改</returns>
        public bool CheckHack()
        {
            uint computing_verifying_key;

            int size = Data.Length;

            // The stored checksum is appended big-endian so the CRC runs over the payload followed
            // by its own value.
            this.Data[size - kCRCVerifyingKeySize] = (byte)((verifying_key & 0xff000000) >> 24);
            this.Data[size - kCRCVerifyingKeySize + 1] = (byte)((verifying_key & 0x00ff0000) >> 16);
            this.Data[size - kCRCVerifyingKeySize + 2] = (byte)((verifying_key & 0x0000ff00) >> 8);
            this.Data[size - kCRCVerifyingKeySize + 3] = (byte)((verifying_key & 0x000000ff));

            // In this non-reflected CRC, running over the data plus its big-endian CRC leaves a
            // register of 0 exactly when the payload matches the stored checksum.
            computing_verifying_key = MakeVerifyingKey(this.Data, size);

            if (computing_verifying_key == 0)
            {
                return false;
            }
            return true;
        }
    }
}
