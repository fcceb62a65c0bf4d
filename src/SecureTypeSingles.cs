/*
 * Wraps one value in a SecureTypeNodeCrcDefault created for each instance. SetValue encrypts into
 * the node. Every getter first asks the node whether its bytes still match their checksum; on a
 * mismatch it raises the shared hack event and returns a fallback (null, false, 0f or 0) instead
 * of decrypting.
 */
using UnityEngine;

namespace SecureTypeForUnity
{
    /// <summary>
    /// 安全类型的单类型抽象类
    /// </summary>
    [System.Serializable]
    public abstract class SecureTypeSingles : SecureTypeBase
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value">初始值</param>
        public SecureTypeSingles(System.Object value)
        {
            // C# runs the Node field initializer before this constructor body, so the node already
            // exists when the initial value is encrypted.
            SetValue(value);
        }

        /// <summary>
        /// 获取被保护的数据
        /// </summary>
        /// <returns>被保护数据的原始值</returns>
        public override object GetValue()
        {
            // CheckHack appends the stored CRC to the encrypted bytes and recomputes; untouched
            // data gives zero, so true means a change.
            if (Node.CheckHack())
            {
                base.HandleDetectedHackEvent();
                return null;
            }

            return Node.Decrypt();
        }

        /// <summary>
        /// 重写的GetBool函数
        /// </summary>
        /// <returns>被保护的bool类型数据的原始值</returns>
        public override bool GetBool()
        {
            if (Node.CheckHack())
            {
                base.HandleDetectedHackEvent();
                return false;
            }
            // DecryptBool reads byte 0 whatever type was stored, and any nonzero byte gives true.
            return Node.DecryptBool();
        }

        /// <summary>
        /// 重写的GetFloat函数
        /// </summary>
        /// <returns>被保护的float类型数据的原始值</returns>
        public override float GetFloat()
        {
            if (Node.CheckHack())
            {
                base.HandleDetectedHackEvent();
                return 0f;
            }
            return Node.DecryptFloat();
        }

        /// <summary>
        /// 重写的GetInt函数
        /// </summary>
        /// <returns>被保护的int类型数据的原始值</returns>
        public override int GetInt()
        {
            if (Node.CheckHack())
            {
                base.HandleDetectedHackEvent();
                return 0;
            }
            return Node.DecryptInt();
        }

        /// <summary>
        /// 设置要保护的数据
        /// </summary>
        /// <param name="value">要保护的数据</param>
        public override void SetValue(System.Object value)
        {
            Node.Encrypt(value);
        }

        /// <summary>
        /// 默认的构造函数
        /// </summary>
        public SecureTypeSingles() { }

        /// <summary>
        /// 存储单类型数据类型的对象
        /// </summary>
        [SerializeField, HideInInspector]
        private SecureTypeNodeCrcDefault Node = new SecureTypeNodeCrcDefault();
    }

}
