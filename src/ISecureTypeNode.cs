using System;

namespace SecureTypeForUnity
{
    /// <summary>
    /// 安全类型数据节点的接口
    /// </summary>
    public interface ISecureTypeNode
    {
        /// <summary>
        /// 将输入的数据进行加密
        /// </summary>
        /// <param name="origin_object">需要加密的数据</param>
        void Encrypt(System.Object origin_object);
        /// <summary>
        /// 将输入的加密过的数据解密
        /// </summary>
        /// <returns>解密后的数据</returns>
        System.Object Decrypt();
        /// <summary>
        /// 检测内存是否被修改过
        /// </summary>
        /// <returns>状态，true为修改过，false为未修改</returns>
        bool CheckHack();
    }
}
