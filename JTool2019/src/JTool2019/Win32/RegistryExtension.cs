/*
 * Stores simple values and structs in registry keys and reads them back. The default value of a
 * key holds the type name. A primitive, string or enum is kept as text in a value named Value. A
 * struct writes each public property as a named text value and puts struct-valued properties in
 * subkeys, handled by calling the same generic method through reflection. GetObject checks the
 * stored type name before reading anything.
 */
using System;
using System.Reflection;

namespace Microsoft.Win32
{
    /// <summary>
    /// 用于在注册表中读写简单类型和结构体的辅助类。
    /// </summary>
    public static class RegistryExtension
    {
        /// <summary>
        /// 从注册表项中读取一个对象。
        /// </summary>
        /// <typeparam name="T">要读取的对象类型。</typeparam>
        /// <param name="key">保存了对象的注册表项。</param>
        /// <exception cref="InvalidCastException">
        /// <para>注册表项保存的不是<typeparamref name="T"/>类型的对象。</para>
        /// </exception>
        public static T GetObject<T>(RegistryKey key)
        {
            Type type = typeof(T);
            // The stored name must equal typeof(T).ToString() exactly, so a struct saved with
            // SetObject<Point> reads back only as Point.
            if (key.GetValue("").ToString() != type.ToString())
                throw new InvalidCastException(key.ToString() + " did not save a valid " + type.ToString() + " object.");

            // Text is converted with Convert.ChangeType, the reverse of the ToString used when
            // writing.
            if (type.IsPrimitive || type == typeof(string))
                return (T)Convert.ChangeType(key.GetValue("Value") as string, type);

            if (type.IsEnum)
            {
                string text = key.GetValue("Value") as string;
                return (T)Enum.Parse(type, text);
            }

            if (type.IsValueType)
            {
                // The struct is boxed into an object so that PropertyInfo.SetValue changes this
                // single copy and not a temporary one.
                object result = Activator.CreateInstance(type);
                foreach (PropertyInfo property in type.GetProperties())
                {
                    if (property.PropertyType.IsPrimitive || property.PropertyType == typeof(string))
                    {
                        string text = key.GetValue(property.Name) as string;
                        // A missing property value makes the whole read return default(T) instead
                        // of a partly filled struct.
                        if (text == null) return default;
                        property.SetValue(result, Convert.ChangeType(text, property.PropertyType));
                    }
                    else if (property.PropertyType.IsEnum)
                    {
                        string text = key.GetValue(property.Name) as string;
                        if (text == null) return default;
                        property.SetValue(result, Enum.Parse(property.PropertyType, text));
                    }
                    else if (property.PropertyType.IsValueType)
                    {
                        using RegistryKey subKey = key.OpenSubKey(property.Name);
                        // A nested struct is read from the subkey named after the property by
                        // invoking GetObject with that property's type.
                        object value = typeof(RegistryExtension).GetMethod("GetObject")
                            .MakeGenericMethod(new Type[] { property.PropertyType })
                            .Invoke(null, new object[] { subKey });
                        property.SetValue(result, Convert.ChangeType(value, property.PropertyType));
                    }
                }
                return (T)result;
            }

            // Reference types other than string are not read and give null.
            return default;
        }

        /// <summary>
        /// 将一个对象写入注册表项。
        /// </summary>
        /// <typeparam name="T">要写入的对象类型。</typeparam>
        /// <param name="key">要保存对象的注册表项。</param>
        /// <param name="obj">要保存的对象。</param>
        public static bool SetObject<T>(RegistryKey key, T obj)
        {
            Type type = typeof(T);
            if (IsSimpleType(type))
            {
                key.SetValue("", type.ToString());
                key.SetValue("Value", obj.ToString());
            }
            else if (type.IsValueType)
            {
                key.SetValue("", type.ToString());
                // Each public property is written under its own name; for example, Point { X = 3,
                // Y = 4 } stores X = "3" and Y = "4" next to the type name.
                foreach (PropertyInfo property in type.GetProperties())
                {
                    object value = property.GetValue(obj);
                    if (IsSimpleType(property.PropertyType))
                    {
                        key.SetValue(property.Name, value.ToString());
                    }
                    else
                    {
                        using RegistryKey subKey = key.CreateSubKey(property.Name);
                        // A property of any other type is written recursively into a subkey named
                        // after the property.
                        typeof(RegistryExtension).GetMethod("SetObject")
                            .MakeGenericMethod(new Type[] { property.PropertyType })
                            .Invoke(null, new object[] { subKey, value });
                    }
                }
            }
            // True is returned on every path, including for reference types other than string, for
            // which nothing is written.
            return true;
        }

        private static bool IsSimpleType(Type t)
        {
            return t.IsPrimitive || t == typeof(string) || t.IsEnum;
        }
    }
}
