using UnityEngine;

namespace SecureTypeForUnity
{
    /// <summary>
    ///  int类型的变量安全类
    /// </summary>
    [System.Serializable]
    public class SecureInt : SecureTypeSingles
    {
        // To use this class you do this:
        // 
        // To initialize :SecureInt variable = default_value;
        // To get data   :int data =  variable;
        // To set data   :variable = 5432;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SecureInt() : this(0) { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value">初始值</param>
        public SecureInt(int value) : base(value) { }

        /// <summary>
        /// 隐式转换，int → SecureInt
        /// </summary>
        /// <param name="value">int型变量</param>
        /// <returns>SecureInt变量</returns>
        public static implicit operator SecureInt(int value) { return new SecureInt(value); }

        /// <summary>
        /// 隐式转换，SecureInt → int
        /// </summary>
        /// <param name="value">SecureInt变量</param>
        /// <returns>int型变量</returns>
        public static implicit operator int(SecureInt value) { return value.GetInt(); }

        /// <summary>
        /// 重写的等于比较
        /// </summary>
        /// <param name="value1">左操作数，SecureInt型</param>
        /// <param name="value2">右操作数，int型</param>
        /// <returns>等于则true，否则false</returns>
        public static bool operator ==(SecureInt value1, int value2) { return value1.Equals(value2); }

        /// <summary>
        /// 重写的不等于比较
        /// </summary>
        /// <param name="value1">左操作数，SecureInt型</param>
        /// <param name="value2">右操作数，int型</param>
        /// <returns>不等于则true，否则false</returns>
        public static bool operator !=(SecureInt value1, int value2) { return !value1.Equals(value2); }

        /// <summary>
        /// 和int比较是否相等
        /// </summary>
        /// <param name="value">int型比较数</param>
        /// <returns>相等则true，否则false</returns>
        public bool Equals(int value)
        {
            // The getter returns 0 after tampering, so a tampered value compares equal to 0
            // without any exception.
            if (GetInt().Equals(value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 重写的等于比较
        /// </summary>
        /// <param name="value">int型或SecureInt型的比较数</param>
        /// <returns>相等则true，否则false</returns>
        public override bool Equals(object value)
        {
            // Another secure type is read through GetInt, which reinterprets its first four bytes
            // as an int; a SecureFloat holding 1f does not read back as 1.
            if(value is SecureTypeBase)
            {
                value = ((SecureTypeBase)value).GetInt();
            }
            // A boxed int matches only a boxed int; a boxed long or short with the same value
            // returns false.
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
            // This hash follows the decrypted value, consistent with Equals.
            return GetValue().GetHashCode();
        }
    }
}
