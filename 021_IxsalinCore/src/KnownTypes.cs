using System;
using System.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// This class provides a type comparison method for determining the known type.
    /// </summary>
    public class KnownTypes
    {
        private static SimpleArray<Type> knownStructs = new SimpleArray<Type>();

        /// <summary>
        /// This is the string type.
        /// </summary>
        public static Type TypeString = knownStructs.Add(typeof(string), true);

        /// <summary>
        /// This is the bool type.
        /// </summary>
        public static Type TypeBool = knownStructs.Add(typeof(bool), true);

        /// <summary>
        /// This is a null bool type.
        /// </summary>
        public static Type TypeNullBool = knownStructs.Add(typeof(bool?), true);

        /// <summary>
        /// This is the unsigned short type.
        /// </summary>
        public static Type TypeUShort = knownStructs.Add(typeof(ushort), true);

        /// <summary>
        /// This is a nullable unsigned short type.
        /// </summary>
        public static Type TypeNullUShort = knownStructs.Add(typeof(ushort?), true);

        /// <summary>
        /// This is the integer type.
        /// </summary>
        public static Type TypeInt = knownStructs.Add(typeof(int), true);

        /// <summary>
        /// This is a null integer type.
        /// </summary>
        public static Type TypeNullInt = knownStructs.Add(typeof(int?), true);

        /// <summary>
        /// This is the intptr type.
        /// </summary>
        public static Type TypeIntPtr = knownStructs.Add(typeof(IntPtr), true);

        /// <summary>
        /// This is float type.
        /// </summary>
        public static Type TypeFloat = knownStructs.Add(typeof(float), true);

        /// <summary>
        /// This is the double type.
        /// </summary>
        public static Type TypeDouble = knownStructs.Add(typeof(double), true);

        /// <summary>
        /// This is a null double type.
        /// </summary>
        public static Type TypeNullDouble = knownStructs.Add(typeof(double?), true);

        /// <summary>
        /// This is the datetime type.
        /// </summary>
        public static Type TypeDateTime = knownStructs.Add(typeof(DateTime), true);

        /// <summary>
        /// This is a nullable datetime type.
        /// </summary>
        public static Type TypeNullDateTime = knownStructs.Add(typeof(DateTime?), true);

        /// <summary>
        /// This is the date type.
        /// </summary>
        public static Type TypeDate = knownStructs.Add(typeof(Date), true);

        /// <summary>
        /// This is the nullable date type.
        /// </summary>
        public static Type TypeNullDate = knownStructs.Add(typeof(Date?), true);

        /// <summary>
        /// This is the timespan type.
        /// </summary>
        public static Type TypeTimeSpan = knownStructs.Add(typeof(TimeSpan), true);

        /// <summary>
        /// This is the IRangeValueControl type.
        /// </summary>
        public static Type TypeIRangeValueControl = knownStructs.Add(typeof(IRangeValueControl), true);

        /// <summary>
        /// This is the ISmartHandler"string" type.
        /// </summary>
        public static Type TypeISmartHandlerString = knownStructs.Add(typeof(ISmartHandler<string>), true);

        /// <summary>
        /// This is the ISmartHandler"bool" type.
        /// </summary>
        public static Type TypeISmartHandlerBool = knownStructs.Add(typeof(ISmartHandler<bool>), true);

        /// <summary>
        /// This is the ISmartHandler"ushort" type.
        /// </summary>
        public static Type TypeISmartHandlerUShort = knownStructs.Add(typeof(ISmartHandler<ushort>), true);

        /// <summary>
        /// This is the ISmartHandler"int" type.
        /// </summary>
        public static Type TypeISmartHandlerInt = knownStructs.Add(typeof(ISmartHandler<int>), true);

        /// <summary>
        /// This is the ISmartHandler"double" type.
        /// </summary>
        public static Type TypeISmartHandlerDouble = knownStructs.Add(typeof(ISmartHandler<double>), true);

        /// <summary>
        /// This is the ISmartHandler"timespan" type.
        /// </summary>
        public static Type TypeISmartHandlerTimeSpan = knownStructs.Add(typeof(ISmartHandler<TimeSpan>), true);

        /// <summary>
        /// This is the ISmartAction type.
        /// </summary>
        public static Type TypeISmartAction = knownStructs.Add(typeof(ISmartAction), true);

        /// <summary>
        /// This is the ISmartToggle type.
        /// </summary>
        public static Type TypeISmartToggle = knownStructs.Add(typeof(ISmartToggle), true);

        /// <summary>
        /// This is the ISmartRange"int" type.
        /// </summary>
        public static Type TypeISmartRangeInt = knownStructs.Add(typeof(ISmartRangeInt), true);

        /// <summary>
        /// This is the Type type.
        /// </summary>
        public static Type TypeType = typeof(Type);

        /// <summary>
        /// Tries to determine if the passed type is a known struct.
        /// </summary>
        /// <param name="type">This is the type to check.</param>
        /// <returns>Returns true if the type is in the known type collection.</returns>
        public static bool IsKnownStruct(Type type)
        {
            foreach (var knownType in knownStructs)
            {
                if (knownType == type)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a KnownType value based on the passed type.
        /// </summary>
        /// <typeparam name="T">This is theed type.</typeparam>
        /// <returns>Returns the appropraite KnownType value for the passed type.</returns>
        public static KnownType GetKnownType<T>()
        {
            return GetKnownType(typeof(T));
        }

        /// <summary>
        /// Returns a KnownType value based on the passed type.
        /// </summary>
        /// <param name="type">This is the type to analyze.</param>
        /// <returns>Returns the appropraite KnownType value for the passed type.</returns>
        public static KnownType GetKnownType(Type type)
        {
            if (type == TypeString) { return KnownType.String; }
            if (type == TypeBool) { return KnownType.Bool; }
            if (type == TypeNullBool) { return KnownType.NullBool; }
            if (type == TypeUShort) { return KnownType.UShort; }
            if (type == TypeNullUShort) { return KnownType.NullUShort; }
            if (type == TypeInt) { return KnownType.Int; }
            if (type == TypeNullInt) { return KnownType.NullInt; }
            if (type == TypeIntPtr) { return KnownType.IntPtr; }
            if (type == TypeFloat) { return KnownType.Float; }
            if (type == TypeDouble) { return KnownType.Double; }
            if (type == TypeNullDouble) { return KnownType.NullDouble; }
            if (type == TypeDateTime) { return KnownType.DateTime; }
            if (type == TypeNullDateTime) { return KnownType.NullDateTime; }
            if (type == TypeDate) { return KnownType.Date; }
            if (type == TypeNullDate) { return KnownType.NullDate; }
            if (type == TypeTimeSpan) { return KnownType.TimeSpan; }
            if (type == TypeType) { return KnownType.Type; }
            if (type == TypeISmartHandlerString) { return KnownType.ISmartHandlerString; }
            if (type == TypeISmartHandlerBool) { return KnownType.ISmartHandlerBool; }
            if (type == TypeISmartHandlerUShort) { return KnownType.ISmartHandlerUShort; }
            if (type == TypeISmartHandlerInt) { return KnownType.ISmartHandlerInt; }
            if (type == TypeISmartHandlerDouble) { return KnownType.ISmartHandlerDouble; }
            if (type == TypeISmartHandlerTimeSpan) { return KnownType.ISmartHandlerTimeSpan; }
            if (type == TypeISmartAction) { return KnownType.ISmartAction; }
            if (type == TypeISmartToggle) { return KnownType.ISmartToggle; }
            if (type == TypeISmartRangeInt) { return KnownType.ISmartRangeInt; }

            if (type.GetInterfaces().Contains(typeof(System.Collections.IEnumerable)))
            {
                switch (type.GetGenericArguments().Length)
                {
                    case 1: return KnownType.Array;
                    case 2: return KnownType.PublicArray;
                    default: return KnownType.Unknown;
                }
            }

            if (type.IsClass || type.IsInterface)
            {
                return KnownType.SubClass;
            }

            if (type.IsEnum)
            {
                return KnownType.Enum;
            }

            Type enumArg = Nullable.GetUnderlyingType(type);

            if (enumArg != null)
            {
                if (enumArg.IsEnum)
                {
                    return KnownType.NullEnum;
                }
            }

            return KnownType.Struct;
        }
    }
}
