using UnityEngine;

namespace SecureTypeForUnity
{
    /// <summary>
    ///  float类型的变量安全类
    /// </summary>
    [System.Serializable]
    public class SecureFloat : SecureTypeSingles
    {
        // To use this class you do this:
        // 
        // To initialize :SecureFloat variable = default_value;
        // To get data   :float data = variable;
        // To set data   :variable = 0.3f;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SecureFloat() : this(0f) { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value">初始值</param>
        public SecureFloat(float value) : base(value) { }

        /// <summary>
        /// 隐式转换，float → SecureFloat
        /// </summary>
        /// <param name="value">float型变量</param>
        /// <returns>SecureFloat变量</returns>
        public static implicit operator SecureFloat(float value) { return new SecureFloat(value); }

        /// <summary>
        /// 隐式转换，SecureFloat → float
        /// </summary>
        /// <param name="value">SecureFloat变量</param>
        /// <returns>float型变量</returns>
        public static implicit operator float(SecureFloat value) { return value.GetFloat(); }

        /// <summary>
        /// 重写的等于比较
        /// </summary>
        /// <param name="value1">左操作数，SecureFloat型</param>
        /// <param name="value2">右操作数，float型</param>
        /// <returns>等于则true，否则false</returns>
        public static bool operator ==(SecureFloat value1, float value2) { return value1.Equals(value2); }

        /// <summary>
        /// 重写的不等于比较
        /// </summary>
        /// <param name="value1">左操作数，SecureFloat型</param>
        /// <param name="value2">右操作数，float型</param>
        /// <returns>不等于则true，否则false</returns>
        public static bool operator !=(SecureFloat value1, float value2) { return !value1.Equals(value2); }

        /// <summary>
        /// 和float比较是否相等
        /// </summary>
        /// <param name="value">float型比较数</param>
        /// <returns>相等则true，否则false</returns>
        public bool Equals(float value)
        {
            // float.Equals treats NaN as equal to NaN, unlike ==. The getter returns 0 after
            // tampering, so a tampered value compares equal to 0.
            if (GetFloat().Equals(value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 重写的等于比较
        /// </summary>
        /// <param name="value">float型或SecureFloat型的比较数</param>
        /// <returns>相等则true，否则false</returns>
        public override bool Equals(object value)
        {
            // Another secure type is read through GetFloat, which decrypts its bytes as a float
            // whatever type it holds.
            if (value is SecureTypeBase)
            {
                value = ((SecureTypeBase)value).GetFloat();
            }
            // Object.Equals on a boxed float is true only for another boxed float, so a boxed
            // double or int never matches, even with the same numeric value.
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
            // The hash follows the decrypted value, consistent with Equals. A tampered value makes
            // GetValue return null, so this call then throws.
            return GetValue().GetHashCode();
        }
    }
}
