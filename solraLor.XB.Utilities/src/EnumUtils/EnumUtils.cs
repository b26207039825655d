/*
 * Reads enum metadata: the Description attribute text of an enum value, or an enum value parsed
 * back from its name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace solraLor.XB.Utilities.EnumUtils
{
    /// <summary>
    /// 枚举类型处理
    /// </summary>
    public static class EnumUtils
    {
        /// <summary>
        /// //获取制定枚举值的中文描述
        /// </summary>
        /// <param name="enumValue">枚举值</param>
        /// <returns>获取制定枚举值的中文描述</returns>
        public static string GetEnumDescription(Enum enumValue)
        {
            // The value's name finds its declared field, and the first DescriptionAttribute on it
            // supplies the text; with none, the name itself is returned.
            string str = enumValue.ToString();
            FieldInfo field = enumValue.GetType().GetField(str);
            object[] objs = field.GetCustomAttributes(typeof(DescriptionAttribute), false);    //获取描述属性
            if (objs == null || objs.Length == 0)    //当描述属性没有时，直接返回名称
                return str;
            DescriptionAttribute descriptionAttribute = (DescriptionAttribute)objs[0];
            return descriptionAttribute.Description;
        }

        public static T GetEnumFromStr<T>(this string name)
        {
            // Enum.Parse is case-sensitive here and throws for a name that is not a member or when
            // T is not an enum type.
            return (T)Enum.Parse(typeof(T), name);
        }
    }
}
