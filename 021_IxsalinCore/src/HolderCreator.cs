/*
 * Builds a new holder instance for a requested type. The holder class is emitted on first request,
 * and only the emitted Type is cached, so each call returns a fresh object. The emitted public
 * class derives from BaseHolder and implements T when it is an interface. Each of T's properties
 * gets a private backing field with get/set accessors that just load and store it. Create,
 * CreateHolder and CreateObject share the same cache and differ only in the type they cast the
 * result to.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Reflection;

namespace Ixsalin.Core
{
    public static class HolderCreator
    {
        private static Dictionary<Type, Type> holders = new Dictionary<Type, Type>();

        public static T Create<T>()
            where T : class
        {
            return CreateObject<T>() as T;
        }

        public static BaseHolder CreateHolder<T>()
            where T : class
        {
            // The emitted type always derives from BaseHolder, so this cast yields the instance
            // rather than null.
            return CreateObject<T>() as BaseHolder;
        }

        public static object CreateObject<T>()
            where T : class
        {
            Type type = typeof(T);

            Type holderType;
            if (holders.TryGetValue(type, out holderType))
            {
                return Activator.CreateInstance(holderType);
            }

            AssemblyName assemblyName = new AssemblyName("IxsalinHolders");
            // Run access keeps the dynamic assembly in memory only, and a new one is defined on
            // each cache miss.
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
            ModuleBuilder dynamicModule = assembly.DefineDynamicModule("EmitMethods");
            TypeBuilder typeBuilder = dynamicModule.DefineType(string.Format("{0}Holder", type.Name), TypeAttributes.Public, typeof(BaseHolder));

            if (type.IsInterface)
            {
                typeBuilder.AddInterfaceImplementation(type);
            }

            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                string name = propertyInfo.Name;
                Type returnType = propertyInfo.PropertyType;

                FieldBuilder field = typeBuilder.DefineField(Tools.MakeFieldName(name), returnType, FieldAttributes.Private);

                PropertyBuilder property = typeBuilder.DefineProperty(name, PropertyAttributes.HasDefault, returnType, null);

                // The OR of FamANDAssem and Family equals MethodAttributes.Public. Together with
                // Virtual, this lets the accessors serve as the interface's get_ and set_ methods.
                MethodAttributes accessorAttributes = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
                MethodBuilder getMethod = typeBuilder.DefineMethod(string.Format("get_{0}", name), 
                    accessorAttributes, returnType, Type.EmptyTypes);
                ILGenerator getIl = getMethod.GetILGenerator();
                getIl.Emit(OpCodes.Ldarg_0);
                getIl.Emit(OpCodes.Ldfld, field);
                getIl.Emit(OpCodes.Ret);

                MethodBuilder setMethod = typeBuilder.DefineMethod(string.Format("set_{0}", name),
                    accessorAttributes, null, new Type[] { returnType });
                ILGenerator setIl = setMethod.GetILGenerator();
                setIl.Emit(OpCodes.Ldarg_0);
                setIl.Emit(OpCodes.Ldarg_1);
                setIl.Emit(OpCodes.Stfld, field);
                setIl.Emit(OpCodes.Ret);

                property.SetGetMethod(getMethod);
                property.SetSetMethod(setMethod);
            }


            holderType = typeBuilder.CreateType();
            holders.Add(type, holderType);


            return Activator.CreateInstance(holderType);

        }

    }
}
