/*
 * Fills public fields by exact field name from a dictionary, both for parsed JSON tables and for
 * static config classes.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

public static class ReflectionUtils
{
    public static void FromHashtable(Hashtable ht, object obj)
    {
        SetFields(ht, obj.GetType(), obj);
    }

    // 按名字设置 public 字段, 转换为字段类型; obj 为 null 时设置静态字段
    public static void SetFields(IDictionary values, Type type, object obj)
    {
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | (obj == null ? BindingFlags.Static : BindingFlags.Instance))) {
            // A missing key reads as null through the non-generic indexer and leaves the field
            // unchanged; a value that cannot be converted throws from ChangeType.
            if (values[field.Name] != null) {
                field.SetValue(obj, Convert.ChangeType(values[field.Name], field.FieldType, CultureInfo.InvariantCulture));
            }
        }
    }
}
