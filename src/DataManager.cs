/*
 * Saves and loads objects as binary files with BinaryFormatter. Loading attaches SaveDataBinder,
 * which resolves every type name found in the stream. It accepts only this assembly's types, a few
 * core value types, and arrays or generic collections built from accepted types. Anything else
 * ends the load with a SerializationException.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class DataManager
{
    /// <summary>
    /// 바이너리 직렬화
    /// </summary>
    /// <typeparam name="T">직렬화할 클래스</typeparam>
    /// <param name="t"></param>
    /// <param name="filePath">세이브 파일 경로</param>
    public static void BinarySerialize<T>(T t, string filePath)
    {
        // 파일에 Stream으로 저장
        BinaryFormatter f = new BinaryFormatter();
        // FileMode.Create replaces any existing file at this path.
        FileStream s = new FileStream(filePath, FileMode.Create);
        f.Serialize(s, t);

        s.Close();
    }

    /// <summary>
    /// 바이너리 역직렬화
    /// </summary>
    /// <typeparam name="T">역직렬화 할 클래스</typeparam>
    /// <param name="filePath">불러올 파일 경로</param>
    /// <returns></returns>
    public static T BinaryDeserialize<T>(string filePath)
    {
        BinaryFormatter f = new BinaryFormatter();
        f.Binder = new SaveDataBinder();
        FileStream s = new FileStream(filePath, FileMode.Open);
        // Bad data or a type the binder rejects throws here; the stream is closed all the same.
        T t;
        try
        {
            t = (T)f.Deserialize(s);
        }
        finally
        {
            s.Close();
        }

        return t;
    }

    sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // A name that cannot be resolved yields null and is rejected like a disallowed type.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed in save data: " + typeName);
            }
            return type;
        }

        static bool IsAllowed(Type type)
        {
            // Delegates are refused before the assembly test, so delegate types declared in this
            // assembly are blocked too.
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.IsArray)
            {
                // An array is judged by its element type, so int[][] recurses twice down to int.
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                // Each type argument must pass, and the generic type itself still goes through the
                // checks below.
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
            }
            if (type.Assembly == typeof(DataManager).Assembly)
            {
                return true;
            }
            // Any other assembly, UnityEngine included, is refused.
            if (type.Assembly != typeof(object).Assembly)
            {
                return false;
            }
            return type.IsPrimitive || type.IsEnum
                || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                || type.Namespace == "System.Collections.Generic";
        }
    }
}
