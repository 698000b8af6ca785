// Stand-in for the ASCOM platform (not a rebuild): own minimal client-side device wrappers. A
// wrapper creates the driver its ProgId names (see DriverObject) and hands each call on to it.
// Choose has no dialog: it returns the ProgId given, or else the first registered driver.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using ASCOM.DeviceInterface;
using ASCOM.Utilities;

namespace ASCOM.DriverAccess
{
    public class Focuser
    {
        readonly DriverObject driver;

        public Focuser(string focuserId)
        {
            driver = new DriverObject(focuserId);
        }

        public static string Choose(string focuserId)
        {
            return DriverObject.Choose("Focuser", focuserId);
        }

        public bool Absolute
        {
            get { return driver.Get<bool>("Absolute"); }
        }

        public bool Connected
        {
            get { return driver.Get<bool>("Connected"); }
            set { driver.Set("Connected", value); }
        }

        public bool IsMoving
        {
            get { return driver.Get<bool>("IsMoving"); }
        }

        public bool Link
        {
            get { return driver.Get<bool>("Link"); }
            set { driver.Set("Link", value); }
        }

        public int MaxStep
        {
            get { return driver.Get<int>("MaxStep"); }
        }

        public int Position
        {
            get { return driver.Get<int>("Position"); }
        }

        public void Move(int position)
        {
            driver.Call("Move", position);
        }
    }

    public class Telescope
    {
        readonly DriverObject driver;

        public Telescope(string telescopeId)
        {
            driver = new DriverObject(telescopeId);
        }

        public static string Choose(string telescopeId)
        {
            return DriverObject.Choose("Telescope", telescopeId);
        }

        public bool Connected
        {
            get { return driver.Get<bool>("Connected"); }
            set { driver.Set("Connected", value); }
        }

        public void PulseGuide(GuideDirections direction, int duration)
        {
            driver.Call("PulseGuide", direction, duration);
        }
    }

    /// <summary>
    /// The driver behind a ProgId: the loaded class whose [ProgId] or full name equals it, else
    /// Type.GetType(progId), else a registered COM class. Members are reached by name through
    /// reflection (also when the driver implements them explicitly for an interface), with
    /// arguments and results converted, e.g. GuideDirections to the driver's own enum.
    /// </summary>
    internal class DriverObject
    {
        readonly Type type;
        readonly object instance;

        internal DriverObject(string progId)
        {
            if (string.IsNullOrEmpty(progId)) throw new DriverException("No driver ProgId given");
            type = FindType(progId);
            if (type == null) throw new DriverException("No driver found for ProgId " + progId);
            instance = Activator.CreateInstance(type);
        }

        internal static string Choose(string deviceType, string progId)
        {
            if (!string.IsNullOrEmpty(progId)) return progId;
            var first = ProfileStore.RegisteredDevices(deviceType).Cast<KeyValuePair>().FirstOrDefault();
            return first == null ? "" : first.Key;
        }

        internal T Get<T>(string name)
        {
            object value = type.IsCOMObject
                ? type.InvokeMember(name, BindingFlags.GetProperty, null, instance, null)
                : Invoke(FindMember<PropertyInfo>(name).GetGetMethod(), new object[0]);
            return (T)Convert.ChangeType(value, typeof(T));
        }

        internal void Set(string name, object value)
        {
            if (type.IsCOMObject)
            {
                type.InvokeMember(name, BindingFlags.SetProperty, null, instance, new[] { value });
                return;
            }
            Invoke(FindMember<PropertyInfo>(name).GetSetMethod(), new[] { value });
        }

        internal void Call(string name, params object[] args)
        {
            if (type.IsCOMObject)
            {
                type.InvokeMember(name, BindingFlags.InvokeMethod, null, instance, args.Select(a => a is Enum ? Convert.ToInt32(a) : a).ToArray());
                return;
            }
            Invoke(FindMember<MethodInfo>(name), args);
        }

        object Invoke(MethodInfo method, object[] args)
        {
            if (method == null) throw new DriverException("The driver " + type.FullName + " lacks an accessor it needs");
            ParameterInfo[] parameters = method.GetParameters();
            object[] converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type target = parameters[i].ParameterType;
                converted[i] = target.IsEnum ? Enum.ToObject(target, Convert.ToInt32(args[i])) : Convert.ChangeType(args[i], target);
            }
            try
            {
                return method.Invoke(instance, converted);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>A public member of the class, or else one of its interfaces' members.</summary>
        T FindMember<T>(string name) where T : MemberInfo
        {
            foreach (Type t in new[] { type }.Concat(type.GetInterfaces()))
            {
                T member = t.GetMember(name, BindingFlags.Public | BindingFlags.Instance).OfType<T>().FirstOrDefault();
                if (member != null) return member;
            }
            throw new DriverException(string.Format("The driver {0} has no member {1}", type.FullName, name));
        }

        static Type FindType(string progId)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in LoadableTypes(assembly))
                {
                    if (!t.IsAbstract && !t.IsInterface && (t.FullName == progId || string.Equals(ProgIdOf(t), progId, StringComparison.OrdinalIgnoreCase))) return t;
                }
            }
            Type found = Type.GetType(progId, false);
            if (found != null) return found;
            try
            {
                return Type.GetTypeFromProgID(progId, false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string ProgIdOf(Type t)
        {
            try
            {
                var attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute), false);
                return attribute == null ? null : attribute.Value;
            }
            catch (Exception)
            {
                return null;
            }
        }

        static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
