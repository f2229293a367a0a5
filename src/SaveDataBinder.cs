/*
 * Provides a serialization binder that resolves a stored type name only to one of the types given
 * to its constructor.
 */
using System;
using System.Runtime.Serialization;

// Restricts deserialization of save files to the expected data types.
class SaveDataBinder : SerializationBinder
{
    private readonly Type[] allowedTypes;

    public SaveDataBinder(params Type[] allowedTypes)
    {
        this.allowedTypes = allowedTypes;
    }

    public override Type BindToType(string assemblyName, string typeName)
    {
        foreach (Type type in allowedTypes)
        {
            // Only the full type name is compared; the assembly name is ignored.
            if (type.FullName == typeName)
            {
                return type;
            }
        }
        // Any type name not in the list stops deserialization here.
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}
