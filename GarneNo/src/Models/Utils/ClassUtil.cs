/*
 * Builds a new public class at runtime with Reflection.Emit and can instantiate it. CreateType
 * opens a fresh in-memory assembly and module, adds a parameterless constructor, then adds one
 * backing field and a get/set accessor pair for each dictionary entry before baking the type.
 * CreateInstance runs CreateType and then calls that constructor through Activator. Because each
 * call defines a separate assembly, building the same class name twice gives two unrelated types.
 * The ExpandoObject helper sets a member on an expando by treating it as a string-keyed
 * dictionary, adding the key or overwriting its value.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Reflection.Emit;

namespace GarneNo.Models.Utils
{
    public sealed class ClassUtil
    {
        #region Property
        /// <summary>
        /// Every call defines a new dynamic assembly with AssemblyBuilderAccess.Run, so the type
        /// exists only in memory and cannot be saved; no base type is given, so the class derives
        /// from object.
        /// </summary>
        private TypeBuilder GetTypeBuilder(string assemlyName, string className)
        {
            var asmName = new AssemblyName(assemlyName);
            var dmAsm = AppDomain.CurrentDomain.DefineDynamicAssembly(asmName, AssemblyBuilderAccess.Run);
            var dmMod = dmAsm.DefineDynamicModule("DynamicClass");
            var tb = dmMod.DefineType(className, TypeAttributes.Public | TypeAttributes.AutoClass | TypeAttributes.AnsiClass | TypeAttributes.BeforeFieldInit | TypeAttributes.AutoLayout, null);
            return tb;
        }

        /// <summary>
        /// For "Age" this emits a private field "_Age" and accessors named get_Age and set_Age that
        /// read and write that field directly, which is the naming reflection and data binding look
        /// for on properties.
        /// </summary>
        private void CreateProperty(TypeBuilder tb, string propertyName, Type propertyType)
        {
            FieldBuilder fieldBuilder = tb.DefineField($"_{propertyName}", propertyType, FieldAttributes.Private);
            var currPropertyBuilder = tb.DefineProperty(propertyName, PropertyAttributes.HasDefault, propertyType, null);

            // getter
            var propertyBuilder = tb.DefineMethod($"get_{propertyName}", MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName, propertyType, Type.EmptyTypes);
            var getIl = propertyBuilder.GetILGenerator();

            // Getter body: push this (argument 0), load the backing field from it, and return the
            // value.
            getIl.Emit(OpCodes.Ldarg_0);
            getIl.Emit(OpCodes.Ldfld, fieldBuilder);
            getIl.Emit(OpCodes.Ret);

            currPropertyBuilder.SetGetMethod(propertyBuilder);

            // setter
            var propertyBuilder2 = tb.DefineMethod($"set_{propertyName}", MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName, typeof(void), new Type[] { propertyType });
            // FamANDAssem OR Family combine into the Public access value, so both accessors are
            // public.
            var setIl = propertyBuilder2.GetILGenerator();

            var modifyProperty = setIl.DefineLabel();
            var exitSet = setIl.DefineLabel();

            // The setter stores argument 1 (the incoming value) into the field on this (argument
            // 0) and then returns; no code branches to either label.
            setIl.MarkLabel(modifyProperty);
            setIl.Emit(OpCodes.Ldarg_0);
            setIl.Emit(OpCodes.Ldarg_1);
            setIl.Emit(OpCodes.Stfld, fieldBuilder);

            setIl.Emit(OpCodes.Nop);
            setIl.MarkLabel(exitSet);
            setIl.Emit(OpCodes.Ret);

            currPropertyBuilder.SetSetMethod(propertyBuilder2);
        }

        /// <summary>
        /// Properties are added in the dictionary's key order; an empty dictionary yields a class
        /// with only the constructor.
        /// </summary>
        public Type CreateType(string assemlyName, string className, Dictionary<string, Type> fields)
        {
            var tb = GetTypeBuilder(assemlyName, className);
            // The same OR of access flags makes this constructor public, which
            // Activator.CreateInstance in CreateInstance needs.
            var ctor = tb.DefineDefaultConstructor(MethodAttributes.SpecialName | MethodAttributes.RTSpecialName | MethodAttributes.FamANDAssem | MethodAttributes.Family);

            foreach (var propertyName in fields.Keys)
                CreateProperty(tb, propertyName, fields[propertyName]);

            // Baking the builder finalizes the type, so no members can be added to it after this
            // point.
            return tb.CreateType();
        }

        public object CreateInstance(string assemlyName, string className, Dictionary<string, Type> fields)
        {
            var objType = CreateType(assemlyName, className, fields);

            // The new object's backing fields start at their type defaults, for example null or 0,
            // until the setters are called.
            return Activator.CreateInstance(objType);
        }
        #endregion

        #region ExpandoObject
        public static void AddProperty(ExpandoObject expObj, string propertyName, object propertyValue)
        {
            // The cast yields null only when expObj itself is null, and in that case the method
            // does nothing.
            var ado = expObj as IDictionary<string, object>; // The ExpandoObject implements the IDictionary<string, object> interface
            if (ado is null)
                return;

            if (ado.ContainsKey(propertyName))
                ado[propertyName] = propertyValue;
            else
                ado.Add(propertyName, propertyValue);
        }

        #endregion
    }
}
