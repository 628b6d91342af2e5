using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Jalvavel.Agent;
using Norrovo.Engine;
using Norrovo.Agent.Exec;


namespace Norrovo.Engine
{
    [Serializable()]
    class EngineException : cd2025_fensadex
    {
        protected EngineException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public EngineException(string message) : base(message) { }
    }
}
namespace Norrovo.Engine
{
    internal struct VmValue
    {
        private object value;
        private static readonly Type[] IntegralTypes;
        private static readonly Type[] FloatingTypes;
        private const int PointerSize32 = 4;
        private static readonly Type UInt32Type;
        public static readonly Type UIntPtrType;
        private static readonly Type Int16Type;
        public static readonly Type Int32Type;
        public static readonly Type Int64Type;
        public static readonly Type IntPtrType;
        public static readonly Type BooleanType;
        private static readonly Type CharType;
        private static readonly Type ByteType;
        private static readonly Type SByteType;
        public static readonly Type DoubleType;
        private static readonly Type SingleType;
        static VmValue()
        {
            UInt32Type = typeof(uint);
            UIntPtrType = typeof(UIntPtr);
            Int16Type = typeof(short);
            Int32Type = typeof(int);
            Int64Type = typeof(long);
            IntPtrType = typeof(IntPtr);
            BooleanType = typeof(bool);
            CharType = typeof(char);
            ByteType = typeof(byte);
            SByteType = typeof(sbyte);
            DoubleType = typeof(double);
            SingleType = typeof(float);
            IntegralTypes = new Type[] { SByteType, Int16Type, Int32Type, Int64Type, IntPtrType };
            FloatingTypes = new Type[] { SingleType, DoubleType };
        }
        public VmValue(object raw)
        {
            value = raw;
        }
        public object Raw
        {
            get
            {
                return value;
            }
        }
        internal bool ToBoolean()
        {
            object unwrapped = Unwrap().value;
            return Convert.ToBoolean(unwrapped, CultureInfo.InvariantCulture);
        }
        private char ToChar()
        {
            object unwrapped = Unwrap().value;
            return Convert.ToChar(unwrapped, CultureInfo.InvariantCulture);
        }
        internal int ToInt32()
        {
            object unwrapped = Unwrap().value;
            return Convert.ToInt32(unwrapped, CultureInfo.InvariantCulture);
        }
        private long ToInt64()
        {
            object unwrapped = Unwrap().value;
            return Convert.ToInt64(unwrapped, CultureInfo.InvariantCulture);
        }
        private IntPtr ToIntPtr()
        {
            return new IntPtr(ToInt64());
        }
        private ulong ToUInt64()
        {
            object unwrapped = Unwrap().value;
            return Convert.ToUInt64(unwrapped, CultureInfo.InvariantCulture);
        }
        private UIntPtr ToUIntPtr()
        {
            return new UIntPtr(ToUInt64());
        }
        internal double ToDouble()
        {
            object unwrapped = Unwrap().value;
            return Convert.ToDouble(unwrapped, CultureInfo.InvariantCulture);
        }
        private VmValue AsBoolean()
        {
            bool converted = ToBoolean();
            return new VmValue(converted);
        }
        private VmValue AsChar()
        {
            char converted = ToChar();
            return new VmValue(converted);
        }
        internal VmValue AsIntPtr()
        {
            IntPtr converted = ToIntPtr();
            return new VmValue(converted);
        }
        internal VmValue AsUIntPtr()
        {
            UIntPtr converted = ToUIntPtr();
            return new VmValue(converted);
        }
        internal VmValue AsDouble()
        {
            double converted = ToDouble();
            return new VmValue(converted);
        }
        private VmValue ChangeType(Type targetType)
        {
            object converted = Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
            return new VmValue(converted);
        }
        /// <summary>
        /// The cast is unchecked, so the bits are kept rather than range-checked.
        /// </summary>
        internal VmValue AsUInt32()
        {
            int signed = ToInt32();
            uint unsigned = (uint)signed;
            return new VmValue(unsigned);
        }
        private VmValue AsUInt16()
        {
            int signed = ToInt32();
            ushort unsigned = (ushort)signed;
            return new VmValue(unsigned);
        }
        private VmValue AsByte()
        {
            int signed = ToInt32();
            byte unsigned = (byte)signed;
            return new VmValue(unsigned);
        }
        internal VmValue AsUInt64()
        {
            long signed = ToInt64();
            ulong unsigned = (ulong)signed;
            return new VmValue(unsigned);
        }
        private VmValue IntPtrToUIntPtr()
        {
            IntPtr pointer = (IntPtr)value;
            ulong bits = (ulong)pointer.ToInt64();
            UIntPtr unsigned = new UIntPtr(bits);
            return new VmValue(unsigned);
        }
        /// <summary>
        /// Reinterprets a stack value as unsigned and keeps its width. IntPtr becomes UIntPtr and
        /// long becomes ulong. A value already unsigned is returned as is, and everything else goes
        /// through Int32 to uint, so -1 becomes 4294967295.
        /// </summary>
        internal VmValue ToUnsigned()
        {
            if (value is IntPtr)
            {
                return IntPtrToUIntPtr();
            }
            if (value is UIntPtr)
            {
                return this;
            }
            if (value is long)
            {
                return AsUInt64();
            }
            if (value is ulong)
            {
                return this;
            }
            return AsUInt32();
        }
        private VmValue ToUnsignedOf(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.UInt64:
                    {
                        return AsUInt64();
                    }
                case TypeCode.UInt32:
                    {
                        return AsUInt32();
                    }
                case TypeCode.UInt16:
                    {
                        return AsUInt16();
                    }
                case TypeCode.Byte:
                    {
                        return AsByte();
                    }
                default:
                    {
                        return this;
                    }
            }
        }
        /// <summary>
        /// A native-int value may only become UIntPtr; any other target throws. Other values go to
        /// the unsigned type chosen by the type code, and targets with no unsigned case come back
        /// unchanged.
        /// </summary>
        private VmValue ToUnsignedType(Type targetType)
        {
            if (IsOfType(IntPtrType))
            {
                if (targetType != UIntPtrType)
                {
                    throw new EngineException("{3BE5B061-A4ED-46ba-8108-33BAF1DBE1F5}");
                }
                return IntPtrToUIntPtr();
            }
            if (IsOfType(UIntPtrType))
            {
                if (targetType != UIntPtrType)
                {
                    throw new EngineException("{81A805B5-0113-46c0-B941-1B72470AC14B}");
                }
                return this;
            }
            return ToUnsignedOf(Type.GetTypeCode(targetType));
        }
        private bool IsOfType(Type type)
        {
            if (value == null)
            {
                return false;
            }
            return type == value.GetType();
        }
        private static bool Contains(Type type, Type[] types)
        {
            foreach (Type candidate in types)
            {
                if (type == candidate)
                {
                    return true;
                }
            }
            return false;
        }
        private bool IsOneOf(Type[] types)
        {
            if (value == null)
            {
                return false;
            }
            return Contains(value.GetType(), types);
        }
        internal bool IsInt32
        {
            get
            {
                return IsOfType(Int32Type);
            }
        }
        internal bool IsUInt32
        {
            get
            {
                return IsOfType(UInt32Type);
            }
        }
        internal bool IsInt64
        {
            get
            {
                return IsOfType(Int64Type);
            }
        }
        private void EnsureInt32()
        {
            if (!IsInt32)
            {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture, "Can't convert {0} to Int32 {{1686C9BA-5818-440d-A89E-F7C7A347A5C4}}", this));
            }
        }
        internal bool IsFloating
        {
            get
            {
                return IsOneOf(FloatingTypes);
            }
        }
        internal bool IsIntegral
        {
            get
            {
                return IsOneOf(IntegralTypes);
            }
        }
        /// <summary>
        /// Maps a declared type to the type it takes on the evaluation stack. Enums use their
        /// underlying type. UIntPtr becomes IntPtr, ulong becomes Int64, and every primitive
        /// narrower than 32 bits becomes Int32, including bool, char and uint. Other types,
        /// including long, float and double, map to themselves.
        /// </summary>
        public static Type GetStackType(Type type)
        {
            Type underlying;
            if (type.IsEnum)
            {
                underlying = Enum.GetUnderlyingType(type);
            }
            else
            {
                underlying = type;
            }
            if (underlying == IntPtrType)
            {
                return underlying;
            }
            if (underlying == UIntPtrType)
            {
                return IntPtrType;
            }
            if (underlying.IsPrimitive)
            {
                switch (Type.GetTypeCode(underlying))
                {
                    case TypeCode.UInt64:
                        {
                            return Int64Type;
                        }
                    case TypeCode.Boolean:
                    case TypeCode.Char:
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                        {
                            return Int32Type;
                        }
                }
            }
            return underlying;
        }
        /// <summary>
        /// Widens a raw value to its stack form. Small integers, char and bool become Int32, with
        /// bool giving 1 or 0. uint and ulong keep their bits and become signed, so uint 0xFFFFFFFF
        /// becomes -1. UIntPtr becomes IntPtr. A float is left unchanged.
        /// </summary>
        public VmValue Normalize()
        {
            if (value == null)
            {
                return this;
            }
            Type type = value.GetType();
            if (type == Int32Type)
            {
                return this;
            }
            if (type == DoubleType)
            {
                return this;
            }
            // Byte is checked before the switch as a fast path. The Byte case inside the switch
            // gives the same result.
            if (type == ByteType)
            {
                return new VmValue(Convert.ToInt32((byte)value));
            }
            switch (Type.GetTypeCode(type))
            {
                // Any struct or class falls under TypeCode.Object. Only UIntPtr is changed here;
                // every other object is returned unchanged.
                case TypeCode.Object:
                    {
                        if (type != UIntPtrType)
                        {
                            return this;
                        }
                        ulong bits = ((UIntPtr)value).ToUInt64();
                        long signed = (long)bits;
                        IntPtr pointer = (IntPtr)signed;
                        return new VmValue(pointer);
                    }
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Int16:
                    {
                        return new VmValue(Convert.ToInt32(value));
                    }
                case TypeCode.Boolean:
                    {
                        return new VmValue((bool)value ? 1 : 0);
                    }
                case TypeCode.Int64:
                    {
                        if (type == Int64Type)
                        {
                            return this;
                        }
                        return new VmValue((long)value);
                    }
                case TypeCode.UInt64:
                    {
                        return new VmValue((long)(ulong)value);
                    }
                case TypeCode.Byte:
                    {
                        return new VmValue(Convert.ToInt32((byte)value));
                    }
                case TypeCode.UInt16:
                    {
                        return new VmValue((int)Convert.ToUInt32((ushort)value));
                    }
                case TypeCode.UInt32:
                    {
                        return new VmValue((int)(uint)value);
                    }
                case TypeCode.Int32:
                    {
                        return new VmValue((int)value);
                    }
                default:
                    {
                        return this;
                    }
            }
        }
        private static Type GetSignedType(Type type)
        {
            if (type == UIntPtrType)
            {
                return IntPtrType;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    {
                        return Int32Type;
                    }
                case TypeCode.UInt64:
                    {
                        return Int64Type;
                    }
                default:
                    {
                        return type;
                    }
            }
        }
        /// <summary>
        /// With handles allowed, a reflection member on the stack stands in for a token.
        /// Pointer-sized targets keep the member itself. The runtime handle types unwrap the
        /// matching handle, and the cast throws if the member has the wrong kind.
        /// </summary>
        private static VmValue FromMember(MemberInfo member, Type targetType)
        {
            if (targetType == IntPtrType)
            {
                return new VmValue(member);
            }
            if (targetType == UIntPtrType)
            {
                return new VmValue(member);
            }
            if (targetType == typeof(RuntimeFieldHandle))
            {
                FieldInfo field = (FieldInfo)member;
                RuntimeFieldHandle fieldHandle = field.FieldHandle;
                return new VmValue(fieldHandle);
            }
            if (targetType == typeof(RuntimeMethodHandle))
            {
                MethodBase method = (MethodBase)member;
                RuntimeMethodHandle methodHandle = method.MethodHandle;
                return new VmValue(methodHandle);
            }
            if (targetType == typeof(RuntimeTypeHandle))
            {
                Type type = (Type)member;
                RuntimeTypeHandle typeHandle = type.TypeHandle;
                return new VmValue(typeHandle);
            }
            string description;
            try
            {
                // Building the message is guarded so a failing ToString still leaves the exception
                // below to be thrown.
                description = string.Format(CultureInfo.InvariantCulture, "MemberInfo {0} to type {1}", member.GetType(), targetType);
            }
            catch
            {
                description = "*err*";
            }
            throw new EngineException("{783A4C8D-A311-4f9a-B69A-CE8205C6E1F9} " + description);
        }
        public VmValue ConvertTo(Type targetType, bool allowHandles)
        {
            return ConvertTo(targetType, allowHandles, false);
        }
        public VmValue ConvertTo(Type targetType, bool allowHandles, bool perturb)
        {
            if (value == null)
            {
                return this;
            }
            Type nullableUnderlying = Nullable.GetUnderlyingType(targetType);
            Type effectiveType = nullableUnderlying ?? targetType;
            VmValue result = ConvertToCore(effectiveType, allowHandles, perturb);
            return result;
        }
        /// <summary>
        /// Core of ConvertTo, called only with a non-null value and a target already stripped of
        /// Nullable. The checks run in a fixed order: an exact type match returns first, then open
        /// generic targets, then any target the value already is an instance of, then enums, bool
        /// and char, then handles. Only after these does the value go through the signed stack
        /// type. Moving the numeric path earlier would send enums and handles through Convert and
        /// make them throw.
        /// </summary>
        private VmValue ConvertToCore(Type targetType, bool allowHandles, bool perturb)
        {
            Type sourceType = value.GetType();
            VmValue result = this;
            if (sourceType == targetType)
            {
                // When perturb is set, a value whose type already matches is altered on purpose
                // instead of returned as is. Element 1 of an array is copied over element 0, in
                // place on the shared array. An Int32 value is raised by one, so 41 becomes 42.
                if (perturb)
                {
                    if (targetType.IsArray && ((Array)result.value).Length > 1)
                    {
                        ((Array)result.value).SetValue(((Array)result.value).GetValue(1), 0);
                    }
                    // IsAssignableFrom with Int32 is true only when the target is Int32 itself, so
                    // the cast to int below holds whenever this branch runs.
                    if (Int32Type.IsAssignableFrom(targetType))
                    {
                        result.value = (int)result.value + 1;
                    }
                }
                return result;
            }
            if (targetType.IsGenericParameter || targetType.ContainsGenericParameters)
            {
                return result;
            }
            if (targetType.IsInstanceOfType(value))
            {
                return result;
            }
            if (targetType.IsEnum)
            {
                object enumValue = Enum.ToObject(targetType, value);
                result = new VmValue(enumValue);
                // With perturb set, the converted enum value is thrown away and the first value
                // from Enum.GetValues is returned instead. That call throws when the enum declares
                // no members.
                if (perturb)
                {
                    Array enumValues = Enum.GetValues(targetType);
                    result = new VmValue(enumValues.GetValue(0));
                }
                return result;
            }
            if (targetType == BooleanType)
            {
                EnsureInt32();
                result = AsBoolean();
                return result;
            }
            if (targetType == CharType)
            {
                EnsureInt32();
                result = AsChar();
                return result;
            }
            if (allowHandles)
            {
                if (targetType.IsPointer)
                {
                    return result;
                }
                if (targetType.IsByRef)
                {
                    return result;
                }
                if (value is MemberInfo)
                {
                    return FromMember(value as MemberInfo, targetType);
                }
            }
            // Unsigned targets are reached through their signed stack type. For example, ushort
            // maps to Int32 and ulong maps to Int64. The value is first made that signed type and
            // then reinterpreted as unsigned by ToUnsignedType.
            Type signedType = GetSignedType(targetType);
            if (!IsOfType(signedType))
            {
                bool failed = !TryConvertNative(signedType, out result);
                if (failed)
                {
                    throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture, "Can't convert {0} ({1}) to {2} {{99639AB3-0482-4f3d-BDA1-80C5D1667574}}", sourceType, value, targetType));
                }
            }
            // ToUnsignedType returns the same boxed object for targets it does not handle, such as
            // decimal or float. Comparing references detects that case, and Convert.ChangeType
            // then does the conversion from the signed value.
            if (targetType != signedType)
            {
                VmValue signedResult = result;
                result = result.ToUnsignedType(targetType);
                if (result.Raw == signedResult.Raw)
                {
                    result = signedResult.ChangeType(targetType);
                }
            }
            return result;
        }
        /// <summary>
        /// Converts only between IntPtr and Int32 or Int64. It returns false for every other pair,
        /// and the caller then throws InvalidCastException.
        /// </summary>
        private bool TryConvertNative(Type targetType, out VmValue result)
        {
            Type sourceType = value.GetType();
            if (sourceType == IntPtrType)
            {
                IntPtr pointer = (IntPtr)value;
                if (targetType == Int32Type)
                {
                    // ToInt32 on a 64-bit IntPtr throws OverflowException when the value does not
                    // fit in 32 bits.
                    result = new VmValue(pointer.ToInt32());
                    return true;
                }
                if (targetType == Int64Type)
                {
                    result = new VmValue(pointer.ToInt64());
                    return true;
                }
            }
            else if (targetType == IntPtrType)
            {
                if (sourceType == Int32Type)
                {
                    int int32Value = ToInt32();
                    result = new VmValue(new IntPtr(int32Value));
                    return true;
                }
                if (sourceType == Int64Type)
                {
                    long int64Value = ToInt64();
                    result = new VmValue(new IntPtr(int64Value));
                    return true;
                }
            }
            result = this;
            return false;
        }
        internal VmValue IntPtrToInteger()
        {
            if (value.GetType() != IntPtrType)
            {
                return this;
            }
            IntPtr pointer = (IntPtr)value;
            if (IntPtr.Size == 4)
            {
                return new VmValue(pointer.ToInt32());
            }
            return new VmValue(pointer.ToInt64());
        }
        internal VmValue UIntPtrToInteger()
        {
            if (value.GetType() != UIntPtrType)
            {
                return this;
            }
            UIntPtr pointer = (UIntPtr)value;
            if (UIntPtr.Size == 4)
            {
                return new VmValue(pointer.ToUInt32());
            }
            return new VmValue(pointer.ToUInt64());
        }
        /// <summary>
        /// Turns IntPtr and UIntPtr into plain integers sized to the process, so the Convert.ToX
        /// calls above accept them. On a 64-bit process, an IntPtr holding 5 becomes the Int64 5.
        /// </summary>
        private VmValue Unwrap()
        {
            Type type = value.GetType();
            if (type == IntPtrType)
            {
                IntPtr pointer = (IntPtr)value;
                if (IntPtr.Size == 4)
                {
                    return new VmValue(pointer.ToInt32());
                }
                return new VmValue(pointer.ToInt64());
            }
            if (type == UIntPtrType)
            {
                UIntPtr unsignedPointer = (UIntPtr)value;
                if (UIntPtr.Size == 4)
                {
                    return new VmValue(unsignedPointer.ToUInt32());
                }
                return new VmValue(unsignedPointer.ToUInt64());
            }
            return this;
        }
        /// <summary>
        /// Accepts only Int32 or IntPtr values and throws for every other type, including Int64.
        /// </summary>
        internal int GetInt32()
        {
            Type type = value.GetType();
            if (type == IntPtrType)
            {
                return ((IntPtr)value).ToInt32();
            }
            if (type == Int32Type)
            {
                return (int)value;
            }
            throw new EngineException("{6F57FA33-571C-45d4-B786-357EC06F0BA9}");
        }
        internal VmValue Int32ToIntPtr()
        {
            if (!IsInt32)
            {
                throw new InvalidCastException("{E3635A19-47C2-4f70-94D3-668BA2FC7669} from " + ToString());
            }
            int int32Value = (int)value;
            IntPtr pointer = new IntPtr(int32Value);
            return new VmValue(pointer);
        }
    }
}
namespace Norrovo.Engine
{
    internal struct StackEntry
    {
        private readonly VmValue value;
        private readonly bool isValueType;
        public static StackEntry Create(VmValue value, bool isValueType)
        {
            return new StackEntry(value, isValueType);
        }
        internal static StackEntry FromReference(pW2025_fensadex reference)
        {
            return Create(new VmValue(reference), false);
        }
        private StackEntry(VmValue entryValue, bool entryIsValueType)
        {
            value = entryValue;
            isValueType = entryIsValueType;
        }
        public static StackEntry Empty
        {
            get
            {
                return default(StackEntry);
            }
        }
        /// <summary>
        /// A managed reference writes through to its target and leaves this entry unchanged.
        /// Otherwise a new entry is returned and the caller must keep it.
        /// </summary>
        public StackEntry Assign(VmValue newValue)
        {
            pW2025_fensadex reference = Reference;
            if (reference == null)
            {
                return new StackEntry(newValue, isValueType);
            }
            reference.pst(newValue);
            return this;
        }
        public VmValue Value
        {
            get
            {
                return value;
            }
        }
        public VmValue Dereferenced
        {
            get
            {
                pW2025_fensadex reference = Reference;
                if (reference == null)
                {
                    return value;
                }
                return reference.php();
            }
        }
        public bool IsReference
        {
            get
            {
                pW2025_fensadex reference = Reference;
                return reference != null;
            }
        }
        public bool IsValueType
        {
            get
            {
                return isValueType;
            }
        }
        /// <summary>
        /// A reference is a raw value of pW2025_fensadex type in an entry not marked as a value
        /// type. Subclasses of MarshalByRefObject are excluded, so these entries are treated as
        /// plain values.
        /// </summary>
        private pW2025_fensadex Reference
        {
            get
            {
                if (isValueType)
                {
                    return null;
                }
                object raw = value.Raw;
                if (raw != null)
                {
                    pW2025_fensadex reference = raw as pW2025_fensadex;
                    if (reference == null)
                    {
                        return null;
                    }
                    if (MarshalByRefType.IsAssignableFrom(reference.GetType()))
                    {
                        return null;
                    }
                    return reference;
                }
                return null;
            }
        }
        [Conditional("INCLUDE_INTERNAL")]
        public void Validate()
        {
        }
        /// <summary>
        /// Writes only through a reference and does nothing for a plain value.
        /// </summary>
        public void Store(VmValue newValue)
        {
            pW2025_fensadex reference = Reference;
            if (reference == null)
            {
                return;
            }
            reference.pst(newValue);
        }
        /// <summary>
        /// Value-type entries get a fresh box so that changes through one copy never reach another.
        /// Int32, double and bool are reboxed directly, and other structs go through
        /// BoxedValueCloner. Reference entries and null values return the same entry.
        /// </summary>
        public StackEntry Clone()
        {
            if (isValueType)
            {
                object raw = value.Raw;
                if (raw != null)
                {
                    Type rawType = raw.GetType();
                    if (rawType == VmValue.Int32Type)
                    {
                        return Create(new VmValue((int)raw), true);
                    }
                    if (rawType == VmValue.DoubleType)
                    {
                        return Create(new VmValue((double)raw), true);
                    }
                    if (rawType == VmValue.BooleanType)
                    {
                        return Create(new VmValue((bool)raw), true);
                    }
                    if (rawType.IsValueType)
                    {
                        object copy = BoxedValueCloner.Clone(raw);
                        return Create(new VmValue(copy), true);
                    }
                }
            }
            return this;
        }
        private static readonly Type MarshalByRefType = typeof(MarshalByRefObject);
    }
}
namespace Norrovo.Engine
{
    internal struct ExceptionRegion
    {
        private int tryOffset;
        private int tryLength;
        private int handlerOffset;
        private int reserved;
        internal int TryOffset
        {
            get
            {
                return tryOffset;
            }
        }
        internal int TryLength
        {
            get
            {
                return tryLength;
            }
        }
        internal int HandlerOffset
        {
            get
            {
                return handlerOffset;
            }
        }
        internal int TryEnd
        {
            get
            {
                return tryOffset + tryLength;
            }
        }
        /// <summary>
        /// The range is half-open. With offset 10 and length 5, offsets 10 through 14 are inside
        /// and 15 is not.
        /// </summary>
        internal bool Contains(int offset)
        {
            bool inside = offset >= TryOffset && offset < TryEnd;
            return inside;
        }
        /// <summary>
        /// Fields are read in reverse of their declared order, and this order must match the
        /// writer.
        /// </summary>
        internal void Read(cn2025_fensadex reader)
        {
            reserved = reader.ndf();
            handlerOffset = reader.ndf();
            tryLength = reader.ndf();
            tryOffset = reader.ndf();
        }
    }
}
namespace Norrovo.Engine
{
    internal class ExceptionClause : cR2025_fensadex
    {
        private int catchTypeToken;
        private bool isCatchAll;
        private ExceptionRegion region;
        internal int CatchTypeToken
        {
            get
            {
                return catchTypeToken;
            }
            set
            {
                catchTypeToken = value;
            }
        }
        internal bool IsCatchAll
        {
            get
            {
                return isCatchAll;
            }
            set
            {
                isCatchAll = value;
            }
        }
        internal ExceptionRegion Region
        {
            get
            {
                return region;
            }
            set
            {
                region = value;
            }
        }
        /// <summary>
        /// A catch type token follows only when the clause is not a catch-all.
        /// </summary>
        public override void ytt(cn2025_fensadex reader)
        {
            region.Read(reader);
            IsCatchAll = reader.ndd();
            if (!IsCatchAll)
            {
                CatchTypeToken = reader.ndf();
            }
        }
    }
}
namespace Norrovo.Engine
{
    internal class ClauseFinder
    {
        public ClauseFinder(dt2025_fensadex module, ExceptionClause[] clauses)
        {
            this.module = module;
            this.clauses = clauses;
        }
        /// <summary>
        /// Returns the matching clause with the shortest try range that covers the offset. On equal
        /// lengths the earlier clause in the array wins. The result is null when nothing matches.
        /// </summary>
        public ExceptionClause FindInnermost(int offset)
        {
            ExceptionClause best = null;
            foreach (ExceptionClause clause in clauses)
            {
                if (clause.Region.Contains(offset))
                {
                    bool matches = false;
                    if (clause.IsCatchAll)
                    {
                        matches = true;
                    }
                    else
                    {
                        matches = Matches(clause);
                    }
                    if (matches)
                    {
                        bool isSmaller = best == null || clause.Region.TryLength < best.Region.TryLength;
                        if (isSmaller)
                        {
                            best = clause;
                        }
                    }
                }
            }
            return best;
        }
        /// <summary>
        /// The base finder matches only catch-all clauses, so FinallyClauseFinder selects those
        /// alone.
        /// </summary>
        protected virtual bool Matches(ExceptionClause clause)
        {
            return false;
        }
        /// <summary>
        /// Returns the innermost clause covering fromOffset, but only when toOffset lies outside
        /// its try range, meaning the jump leaves that block.
        /// </summary>
        public ExceptionClause FindExited(int fromOffset, int toOffset)
        {
            ExceptionClause clause = FindInnermost(fromOffset);
            if (clause == null || clause.Region.Contains(toOffset))
            {
                clause = null;
            }
            return clause;
        }
        protected readonly dt2025_fensadex module;
        protected readonly ExceptionClause[] clauses;
    }
}
namespace Norrovo.Engine
{
    internal class CatchClauseFinder : ClauseFinder
    {
        public CatchClauseFinder(dt2025_fensadex module, ExceptionClause[] clauses, Exception exception) : base(module, clauses)
        {
            this.exception = exception;
        }
        /// <summary>
        /// The catch type is resolved from its token on every test, and a derived exception matches
        /// a catch of its base type.
        /// </summary>
        protected override bool Matches(ExceptionClause clause)
        {
            Type catchType = module.arn(clause.CatchTypeToken);
            Type exceptionType = exception.GetType();
            bool assignable = catchType.IsAssignableFrom(exceptionType);
            return assignable;
        }
        protected readonly Exception exception;
    }
}
namespace Norrovo.Engine
{
    internal class FinallyClauseFinder : ClauseFinder
    {
        public FinallyClauseFinder(dt2025_fensadex module, ExceptionClause[] clauses) : base(module, clauses)
        {
        }
    }
}
namespace Norrovo.Engine
{
    internal abstract class Instruction
    {
        internal abstract void ExecuteCore(do2025_fensadex context);
        /// <summary>
        /// qob runs on the context before each instruction body.
        /// </summary>
        internal void Execute(do2025_fensadex context)
        {
            context.qob();
            ExecuteCore(context);
        }
        internal virtual void Prepare(pY2025_fensadex preparation)
        {
        }
        public override string ToString()
        {
            object[] operands = GetOperands();
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", new object[] { GetType().Name, CollectionFormatter.Join(operands) });
        }
        protected virtual object[] GetOperands()
        {
            return new object[0];
        }
        public virtual void ReadOperands(cn2025_fensadex reader)
        {
        }
        protected Instruction()
        {
        }
    }
}
namespace Norrovo.Engine
{
    internal sealed class ReturnInstruction : Instruction
    {
        public ReturnInstruction()
        {
        }
        internal override void ExecuteCore(do2025_fensadex context)
        {
            // Exit runs before the return value is popped. Its result decides whether the
            // conversion below perturbs the value, so a stack that does not balance with this
            // frame yields an altered return value rather than an error.
            bool stackMismatch = !context.qiw.Stack.Exit(context.qiv.lrj);
            Type returnType = context.qok();
            if (returnType != typeof(void))
            {
                StackEntry entry = context.qis.sdr();
                bool isValueType = returnType.IsValueType;
                // A value-type return fed by a non-null entry that is not marked as a value type
                // is rejected. A null raw value is let through and converted as null.
                if (!entry.IsValueType && entry.Value.Raw != null && isValueType)
                {
                    string message = string.Format(CultureInfo.InvariantCulture, "Got {0} instead of {1} ({{19FF604C-9779-434e-8CEA-E22F3974DCB6}})", entry, returnType);
                    throw new EngineException(message);
                }
                VmValue returned = entry.Dereferenced;
                // ConvertTo returns a null value unchanged, so a null raw value reaches the caller
                // as null even for a value-type return.
                VmValue converted = returned.ConvertTo(returnType, false, stackMismatch);
                StackEntry result = StackEntry.Create(converted, isValueType);
                context.qnz(result);
            }
            context.qoc();
        }
    }
}
namespace Norrovo.Engine
{
    internal sealed class NopInstruction : Instruction
    {
        public NopInstruction()
        {
        }
        internal override void ExecuteCore(do2025_fensadex context)
        {
        }
    }
}
namespace Norrovo.Engine
{
    internal sealed class EndInstruction : Instruction
    {
        public EndInstruction()
        {
        }
        internal override void ExecuteCore(do2025_fensadex context)
        {
            context.qor(true);
        }
    }
}
namespace Norrovo.Engine
{
    internal class BoxedValueCloner
    {
        public static object Clone(object boxed)
        {
            RuntimeTypeHandle handle = Type.GetTypeHandle(boxed);
            return Clone(boxed, handle);
        }
        private static object Clone(object boxed, RuntimeTypeHandle handle)
        {
            // Under concurrent first use, CreateCloner may run more than once for the same type,
            // but only one delegate is stored.
            Func<object, object> cloner = Cloners.GetOrAdd(handle, CreateCloner);
            return cloner(boxed);
        }
        /// <summary>
        /// Cache miss only. Enums use a generic unbox-and-box method called through reflection.
        /// Other structs get a compiled expression that unboxes and reboxes, which yields a new box
        /// holding a copy.
        /// </summary>
        private static Func<object, object> CreateCloner(RuntimeTypeHandle handle)
        {
            Type type = Type.GetTypeFromHandle(handle);
            if (!type.IsValueType)
            {
                throw new EngineException("{83E710D8-34EC-4F8D-9DC2-73F33EF0097E}");
            }
            if (type.IsEnum)
            {
                return CreateEnumCloner(type);
            }
            Expression<Func<object, object>> expression = BuildCopyExpression(type);
            return expression.Compile();
        }
        private static Expression<Func<object, object>> BuildCopyExpression(Type type)
        {
            ParameterExpression parameter = Expression.Parameter(typeof(object), "x");
            UnaryExpression unboxed = Expression.Convert(parameter, type);
            UnaryExpression reboxed = Expression.Convert(unboxed, typeof(object));
            return Expression.Lambda<Func<object, object>>(reboxed, new ParameterExpression[] { parameter });
        }
        private static Func<object, object> CreateEnumCloner(Type type)
        {
            EnumCloner cloner;
            cloner = new EnumCloner(type);
            return cloner.Copy;
        }
        public static object x<T>(object boxed) where T : struct
        {
            T unboxed = (T)boxed;
            object copy = unboxed;
            return copy;
        }
        public BoxedValueCloner()
        {
        }
        /// <summary>
        /// Concurrency level 1 and a starting capacity of 20.
        /// </summary>
        private static readonly ConcurrentDictionary<RuntimeTypeHandle, Func<object, object>> Cloners = new ConcurrentDictionary<RuntimeTypeHandle, Func<object, object>>(1, 20);
        private static readonly MethodInfo GenericCopyMethod = typeof(BoxedValueCloner).GetMethod("x");
        private sealed class EnumCloner
        {
            public Type type;
            public EnumCloner(Type type)
            {
                this.type = type;
            }
            internal object Copy(object boxed)
            {
                // MakeGenericMethod and Invoke run on every copy, so enum copies cost more than
                // other structs.
                return BoxedValueCloner.GenericCopyMethod.MakeGenericMethod(new Type[] { type }).Invoke(null, new object[] { boxed });
            }
        }
    }
}
namespace Norrovo.Engine
{
    internal static class CollectionFormatter
    {
        public static string Join(ICollection items)
        {
            return string.Join(",", items.Cast<object>().Select(item => (item != null) ? item.ToString() : "(null)"));
        }
    }
}
namespace Norrovo.Agent.Exec
{
    public sealed class ExecRecord : cR2025_fensadex
    {
        private string name;
        private int number;
        private byte[] firstBlob;
        private byte[] secondBlob;
        private string label;
        public string Name
        {
            get
            {
                return name;
            }
        }
        public int Number
        {
            get
            {
                return number;
            }
        }
        public string Label
        {
            get
            {
                return label;
            }
        }
        public byte[] FirstBlob
        {
            get
            {
                return firstBlob;
            }
        }
        public byte[] SecondBlob
        {
            get
            {
                return secondBlob;
            }
        }
        /// <summary>
        /// Read order must match the writer. The two strings after the name are read only to
        /// advance the reader and are discarded.
        /// </summary>
        public override void ytt(cn2025_fensadex reader)
        {
            reader.ncv();
            name = reader.nde();
            reader.nde();
            reader.nde();
            number = reader.ndf();
            firstBlob = reader.ncy();
            secondBlob = reader.ncy();
            label = reader.nde();
            reader.ncx();
        }
    }
}
