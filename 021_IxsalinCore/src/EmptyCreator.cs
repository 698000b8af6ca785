/*
 * Produces one placeholder object per requested type and returns that same object on later calls.
 * On first request it emits a public class deriving from BaseEmpty. When T is an interface, that
 * class implements T, giving each property a private backing field and plain get/set accessors.
 * Creating the instance runs BaseEmpty's constructor, which fills those properties with empties.
 * The instance, not the type, is cached in a static dictionary keyed by T.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Reflection;

namespace Ixsalin.Core
{
    public static class EmptyCreator
    {
        private static Dictionary<Type, object> empties = new Dictionary<Type, object>();

        public static T Create<T>()
            where T : class
        {
            Type type = typeof(T);
            
            object obj;
            if (empties.TryGetValue(type, out obj))
            {
                return obj as T;
            }

            AssemblyName assemblyName = new AssemblyName("IxsalinHolders");
            // Each cache miss defines a new dynamic assembly, so every emitted type lives in its
            // own module.
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndSave);
            ModuleBuilder dynamicModule = assembly.DefineDynamicModule("EmitMethods", "EmitMethods.dll");
            TypeBuilder typeBuilder = dynamicModule.DefineType(string.Format("{0}Holder", type.Name), TypeAttributes.Public, typeof(BaseEmpty));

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

                // FamANDAssem (2) OR Family (4) gives 6, the Public access value. Virtual lets
                // these accessors implement the interface's property methods by name and
                // signature.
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

            // No constructor is defined, so CreateType adds a public default one that calls
            // BaseEmpty's protected constructor, which fills the properties.
            obj = Activator.CreateInstance(typeBuilder.CreateType());

            empties.Add(type, obj);

            return obj as T;
        }

    }
}
