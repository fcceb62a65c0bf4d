namespace SecureTypeForUnity
{
    /// <summary>
    /// CRC32 实现类，产生32位的CRC检验码
    /// </summary>
    public class CRC32
    {
        /// <summary>
        /// crc表
        /// </summary>
        private uint[] m_secureCRCtable = new uint[256];

        /// <summary>
        /// 构造函数
        /// </summary>
        /// 构造时生成crc表
        public CRC32()
        {
            // The table is built once per instance; SecureTypeNodeCrc shares a single static
            // instance across all nodes.
            gen_table();
        }

        /// <summary>
        /// generates the known CRC32 256 values lookup table, 
        /// uses the standard 0x04C11DB7 value
        /// </summary>
        /// 该函数中用到移位，以及异或操作
        private void gen_table()
        {
            // Each entry is the CRC of one byte value placed in the top 8 bits, so update can fold
            // a whole byte per step.
            for (int i = 0; i < m_secureCRCtable.Length; i++)
            {
                //左移24位.
                uint ul_i = (uint)(i << 24);

                // Eight shifts cover the eight bits of the index byte; this is the MSB-first form,
                // with no reflection of input or output.
                for (int j = 0; j < 8; j++)
                {
                    //如果最高位不为0，则左移一位后与多项式异或，否则只左移一位
                    if ((ul_i & 0x80000000) != 0)
                        ul_i = (ul_i << 1) ^ 0x04c11db7;
                    else
                        ul_i <<= 1;
                }
                // Entry 0 is always 0, because a zero register never picks up the polynomial.
                m_secureCRCtable[i] = ul_i;
            }
        }

        /// <summary>
        /// 从原始数据生成crc值
        /// </summary>
        /// <param name="crc_accum">输入crc的初始值，最开始为0，若连续crc校验则最近生成的crc作为参数传入</param>
        /// <param name="data_blk_ptr">将要进行校验的原始数据</param>
        /// <param name="data_blk_size">原始数据占的字节数</param>
        /// <returns>输出crc的最终值</returns>
        public uint update(uint crc_accum, byte[] data_blk_ptr, int data_blk_size)
        {
            // A null buffer or a negative size returns uint.MaxValue instead of throwing. A size
            // of 0 returns crc_accum unchanged.
            if (data_blk_ptr == null || data_blk_size < 0)
                return uint.MaxValue;

            // i is the table index: the top byte of the register XORed with the next data byte,
            // masked to 0..255.
            int i;
            //对每个读入的字节以crc校验
            for (int j = 0; j < data_blk_size; j++)
            {
                //对data_blk_ptr[j]，移位得到i，用crc_accum与i校验
                i = (int)((crc_accum >> 24) ^ data_blk_ptr[j]) & 0xff;
                // The register shifts out its top byte and folds in the table entry. Bytes past
                // data_blk_size are never read, so the size must not exceed the buffer length.
                crc_accum = (crc_accum << 8) ^ m_secureCRCtable[i];
            }
            //返回运算完成后的crc值
            return crc_accum;
        }
    }
}
