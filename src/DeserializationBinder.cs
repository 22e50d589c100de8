/*
 * Resolves serialized type names against the running assembly during deserialization, whatever
 * assembly the stream names.
 */
using System;
using System.Runtime.Serialization;

namespace SecureMail
{
    sealed class DeserializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;
            String executingAssemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;
            // assemblyName is ignored, and the type name is paired with this assembly's full name;
            // this overload of Type.GetType returns null when no type matches.
            typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, executingAssemblyName));
            return typeToDeserialize;
        }
    }
}
