// Stand-in for the ASCOM platform (not a rebuild): own minimal code for the driver exceptions
// that the suite throws. HResult carries the ASCOM error number of each kind.
using System;

namespace ASCOM
{
    /// <summary>Base of all driver errors.</summary>
    public class DriverException : Exception
    {
        internal const int UnspecifiedError = unchecked((int)0x800404FF);

        public DriverException() : this("Driver error") { }

        public DriverException(string message) : this(message, UnspecifiedError, null) { }

        public DriverException(string message, Exception inner) : this(message, UnspecifiedError, inner) { }

        internal DriverException(string message, int number, Exception inner) : base(message, inner)
        {
            HResult = number;
        }
    }

    /// <summary>A member is called while the device is not connected.</summary>
    public class NotConnectedException : DriverException
    {
        const int Number = unchecked((int)0x80040407);

        public NotConnectedException() : this("Not connected") { }

        public NotConnectedException(string message) : base(message, Number, null) { }

        public NotConnectedException(string message, Exception inner) : base(message, Number, inner) { }
    }

    /// <summary>A value given to a property or method is out of range.</summary>
    public class InvalidValueException : DriverException
    {
        const int Number = unchecked((int)0x80040401);

        public InvalidValueException() : base("Invalid value", Number, null) { }

        public InvalidValueException(string propertyOrMethod, string value, string range)
            : base(string.Format("{0} - '{1}' is an invalid value. The valid range is: {2}.", propertyOrMethod, value, range), Number, null)
        {
        }
    }

    /// <summary>A value is read before it has been set.</summary>
    public class ValueNotSetException : DriverException
    {
        public ValueNotSetException() : base("Value not set", unchecked((int)0x80040402), null) { }
    }

    /// <summary>The call is not valid in the device's present state.</summary>
    public class InvalidOperationException : DriverException
    {
        const int Number = unchecked((int)0x8004040B);

        public InvalidOperationException() : this("Invalid operation") { }

        public InvalidOperationException(string message) : base(message, Number, null) { }
    }

    /// <summary>A property or method is not implemented by the driver.</summary>
    public class NotImplementedException : DriverException
    {
        public NotImplementedException(string propertyOrMethod)
            : base(propertyOrMethod + " is not implemented in this driver.", unchecked((int)0x80040400), null)
        {
        }
    }

    public class PropertyNotImplementedException : NotImplementedException
    {
        public PropertyNotImplementedException() : base("Property") { }

        public PropertyNotImplementedException(string property, bool accessorSet)
            : base(string.Format("Property {0} {1}", accessorSet ? "write" : "read", property))
        {
        }
    }

    public class MethodNotImplementedException : NotImplementedException
    {
        public MethodNotImplementedException(string method) : base("Method " + method) { }
    }

    /// <summary>An Action name the driver does not support.</summary>
    public class ActionNotImplementedException : DriverException
    {
        public ActionNotImplementedException(string message) : base(message, unchecked((int)0x8004040C), null) { }
    }
}
