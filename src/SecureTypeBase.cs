/*
 * Common base for the secure types, adding a ToString that shows the protected value.
 */
using UnityEngine;

namespace SecureTypeForUnity
{
    /// <summary>
    /// 抽象类，作为所有安全类型的通用父类
    /// </summary>
    public abstract class SecureTypeBase : ISecureTypeWrapper
    {
        /// <summary>
        /// 变量治理类的构造函数
        /// </summary>
        protected SecureTypeBase()
        {
        }

        #region Quick functions

        /// <summary>
        /// 重写的变量转字符串函数
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            // Goes through GetValue, so every call runs the tamper check and decrypts.
            return GetValue().ToString();
        }

        #endregion
    }
}
