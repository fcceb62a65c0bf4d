/*
 * Converts the values that the CRC node encrypts to and from bytes. A built-in type is recorded as
 * its index in one table and converted through the matching BitConverter delegate. Decimal and any
 * other type fall through to marshalling, which records the unmanaged size and the
 * assembly-qualified type name so the value can be rebuilt later. ObjectToByteArray must have run
 * for the current value before ByteArrayToObject, because it sets types_numbering, object_size and
 * object_type_name, and decoding reads them.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;

namespace SecureTypeForUnity
{
    /// <summary>
    /// CRC安全功能节点的默认实现类
    /// </summary>
    [Serializable]
    public class SecureTypeNodeCrcDefault : SecureTypeNodeCrc
    {
        /// <summary>
        /// 一个封装byte[]型数据转变成object型数据的委托
        /// </summary>
        /// <param name="value">待转换的byte[]型数据</param>
        /// <returns>转换后的object型数据</returns>
        delegate object TypeProcessorBTO(byte[] value);
        /// <summary>
        /// 一个封装Object型数据转变成byte[]型数据的委托
        /// </summary>
        /// <param name="value">待转换的Object型数据</param>
        /// <returns>转换后的byte[]型数据</returns>
        delegate byte[] TypeProcessorOTB(object value);

        /// <summary>
        /// 存放预定义的结构体类型
        /// </summary>
        static System.Type[] built_in_types = 
        {
	        typeof(bool),
	        typeof(byte),
	        typeof(char),
	        typeof(decimal),
	        typeof(double),
	        typeof(float),
	        typeof(int),
	        typeof(long),
	        typeof(sbyte),
	        typeof(short),
	        typeof(uint),
	        typeof(ulong) ,
	        typeof(ushort)
        };

        /// <summary>
        /// 储存封装byte[]型数据转变成object型数据的委托的数组
        /// </summary>
        static TypeProcessorBTO[] type_proc_BTO = 
        new[]{
            new TypeProcessorBTO((byte[] value) => { return BitConverter.ToBoolean(value, 0); }),
            new TypeProcessorBTO((byte[] value) => { return value[0]; }),
            new TypeProcessorBTO((byte[] value) => { return BitConverter.ToChar(value, 0); }),
            new TypeProcessorBTO((byte[] value) => { return null; }),
            new TypeProcessorBTO((byte[] value) => { return BitConverter.ToDouble(value, 0); }),
	        new TypeProcessorBTO((byte[] value) => { return BitConverter.ToSingle(value, 0); }),	 
            new TypeProcessorBTO((byte[] value) => { return BitConverter.ToInt32(value, 0); }),  
            new TypeProcessorBTO((byte[] value) => { return BitConverter.ToInt64(value, 0); }),
            new TypeProcessorBTO((byte[] value) => { return (sbyte)(value[0]); }),
            new TypeProcessorBTO((byte[] value) => { return BitConverter.ToInt16(value, 0); }),
            new TypeProcessorBTO((byte[] value) => { return BitConverter.ToUInt32(value, 0); }),
	        new TypeProcessorBTO((byte[] value) => { return BitConverter.ToUInt64(value, 0); }),
	        new TypeProcessorBTO((byte[] value) => { return BitConverter.ToUInt16(value, 0); })
        };

        /// <summary>
        /// 储存封装Object型数据转变成byte[]型数据的委托的数组
        /// </summary>
        static TypeProcessorOTB[] type_proc_OTB = 
        new TypeProcessorOTB[]{
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((bool)obj); }),	
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((short)((byte)obj)); }),	
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((char)obj); }),		
	        new TypeProcessorOTB((object obj)=>{return null; }),							
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((double)obj); }),	
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((float)obj); }),		
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((int)obj); }),		
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((long)obj); }),		
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((short)((sbyte)obj)); }),	
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((short)obj); }),		
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((uint)obj); }),		
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((ulong)obj); }),		
	        new TypeProcessorOTB((object obj)=>{return BitConverter.GetBytes((ushort)obj); })		
        };

        //只保存类型ID，取代直接保存类型
        /// <summary>
        /// 存储数据类型的类型ID
        /// </summary>
        [HideInInspector, SerializeField]
        protected int types_numbering = -1;

        /// <summary>
        /// 根据存储的类型编号返回相应的内建类型
        /// </summary>
        /// <returns>结构类型</returns>
        Type castNumberingToType()
        {
            // types_numbering stays -1 for a type outside the built-in list, which is found by its
            // stored name instead.
            return types_numbering < 0 ? Type.GetType(object_type_name) : built_in_types[types_numbering];
        }

        /// <summary>
        /// 从byte[]类型的数据转换成原始类型
        /// </summary>
        /// <param name="bytarr">需要转换的byte[]类型数据</param>
        /// <returns>转换后的数据</returns>
        protected override System.Object ByteArrayToObject(byte[] bytarr)
        {
            //类型识别具有优先权，如果是基础类型则返回其类型
            object value = types_numbering < 0 ? null : type_proc_BTO[types_numbering].Invoke(bytarr);
            // decimal's converter returns null, so it takes the marshalling path together with
            // every type outside the built-in list.
            if (value == null)//blittable type
            {
                // The marshalled read copies object_size bytes out of the array, so a shorter
                // buffer makes it return null instead of reading past the end.
                if (object_size > bytarr.Length)
                {
                    // This null is passed on through Decrypt and GetValue to the caller.
                    return null;
                }
                // Pinning keeps the garbage collector from moving the array while its raw address
                // is in use.
                GCHandle pinHandle = GCHandle.Alloc(bytarr, GCHandleType.Pinned);
                // castNumberingToType resolves decimal by its index and other types by their
                // stored name. PtrToStructure returns a new boxed object, so the result does not
                // share memory with the buffer passed in, which may be a shared decrypt buffer.
                value = Marshal.PtrToStructure(pinHandle.AddrOfPinnedObject(), castNumberingToType());
                pinHandle.Free();
            }

            return value;
        }

        /// <summary>
        /// 存储对象类型的尺寸
        /// </summary>
        [SerializeField, HideInInspector]
        protected int object_size;

        /// <summary>
        /// 存储内建类型之外的对象类型的名称
        /// </summary>
        [SerializeField, HideInInspector]
        protected string object_type_name;

        /// <summary>
        /// 从任意类型的数据转换成byte[]
        /// </summary>
        /// <param name="obj">需要转换的数据</param>
        /// <returns>转换后的byte[]类型数据</returns>
        protected override byte[] ObjectToByteArray(System.Object obj)
        {
            // support all blittable built-in types that BitConverter supports since .NET 4.0
            types_numbering = -1;
            // The loop has no break, but the listed types are distinct, so at most one index can
            // match.
            for (int i = 0; i < built_in_types.Length; i++)
            {
                // The first matching type wins. If nothing matches, the index stays -1.
                if (built_in_types[i].Equals(obj.GetType()))
                {
                    types_numbering = i;
                }
            }

            // byte and sbyte are widened to short, giving two bytes. For example, sbyte -5 becomes
            // 0xFB,0xFF on a little-endian platform, and decoding casts value[0] = 0xFB back to
            // -5. Built-in payloads come to 1, 2, 4 or 8 bytes.
            byte[] dataBytes = types_numbering < 0 ? null : type_proc_OTB[types_numbering].Invoke(obj);
            // Only this path writes object_size and object_type_name; built-in types other than
            // decimal leave their earlier values in place.
            if (dataBytes == null) // support all blittable types anyway
            {
                // Marshal.SizeOf measures the unmanaged layout, which fixes the byte count, for
                // example 16 for decimal.
                object_size = Marshal.SizeOf(obj);
                // Stored as the assembly-qualified name so Type.GetType can find the type again
                // when decoding, including after serialization.
                object_type_name = obj.GetType().AssemblyQualifiedName;
                dataBytes = new byte[object_size];
                // Pinned so that StructureToPtr writes to a fixed address.
                GCHandle pinHandle = GCHandle.Alloc(dataBytes, GCHandleType.Pinned);
                // false tells StructureToPtr not to free earlier contents at the target, which
                // here is a fresh zeroed array.
                Marshal.StructureToPtr(obj, pinHandle.AddrOfPinnedObject(), false);
                pinHandle.Free();
            }
            // Encrypt in the base reverses these bytes and appends four more for the checksum.
            return dataBytes;
        }
    }
}
