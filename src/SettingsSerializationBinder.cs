/*
 * Restricts which types binary deserialization of the settings files may create. BindToType
 * resolves each recorded type, mapping this assembly by simple name, and throws
 * SerializationException unless IsAllowed accepts the type. IsAllowed accepts primitives, string,
 * DateTime, anything from this assembly, arrays of allowed types, and List or Queue whose
 * arguments are all allowed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace SecureMail
{
    internal sealed class SettingsSerializationBinder : SerializationBinder
    {
        private static readonly Assembly ownAssembly = typeof(SettingsSerializationBinder).Assembly;

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, ResolveAssembly, null, false);
            if (type == null || !IsAllowed(type))
                throw new SerializationException(String.Format("Type <{0}> is not allowed", typeName));
            return type;
        }

        private static Assembly ResolveAssembly(AssemblyName name)
        {
            // Only the simple name is compared, so the recorded version and public key token are
            // not checked against the running assembly.
            return name.Name == ownAssembly.GetName().Name ? ownAssembly : Assembly.Load(name);
        }

        private static bool IsAllowed(Type type)
        {
            if (type.IsArray) return IsAllowed(type.GetElementType());
            if (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime)) return true;
            if (type.Assembly == ownAssembly) return true;
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                if (definition != typeof(List<>) && definition != typeof(Queue<>)) return false;
                return type.GetGenericArguments().All(IsAllowed);
            }
            return false;
        }
    }
}
