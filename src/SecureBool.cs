using UnityEngine;

namespace SecureTypeForUnity
{
    /// <summary>
    ///  bool类型的变量安全类
    /// </summary>
    [System.Serializable]
    public class SecureBool : SecureTypeSingles
    {
        // To use this class you do this:
        // 
        // To initialize :SecureBool variable = default_value;
        // To get data   :bool data = variable;
        // To set data   :variable = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SecureBool() : this(false) { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value">初始值</param>
        public SecureBool(bool value) : base(value) { }

        /// <summary>
        /// 隐式转换，bool → SecureBool
        /// </summary>
        /// <param name="value">bool型变量</param>
        /// <returns>SecureBool变量</returns>
        public static implicit operator SecureBool(bool value) { return new SecureBool(value); }

        /// <summary>
        /// 隐式转换，SecureBool → bool
        /// </summary>
        /// <param name="value">SecureBool变量</param>
        /// <returns>bool型变量</returns>
        public static implicit operator bool(SecureBool value) { return value.GetBool(); }

        /// <summary>
        /// 重写的等于比较
        /// </summary>
        /// <param name="value">待比较变量，bool型或SecureBool型</param>
        /// <returns>是否相等</returns>
        public override bool Equals(object value)
        {
            // A secure operand of any kind is unwrapped to its plain value, so a SecureBool
            // compares equal to a bool or to another secure type holding the same value.
            if (value is SecureTypeBase)
            {
                value = ((SecureTypeBase)value).GetValue();
            }
            // GetValue returns null after tampering, so this call then throws
            // NullReferenceException instead of returning false.
            if (GetValue().Equals(value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 计算哈希数值
        /// </summary>
        /// <returns>哈希数值</returns>
        public override int GetHashCode()
        {
            // The hash matches Equals because both use the decrypted value. Changing the value
            // changes the hash, so it must not be mutated while it is a key in a hash set or
            // dictionary.
            return GetValue().GetHashCode();
        }

    }
}
