/*
 * Reads custom attributes attached to enum members and maps strings back to enum values by
 * reflection. The Get* extensions find the member field by the value's ToString name and read one
 * attribute's text. The GetValueFrom* methods scan the type's public fields and return the first
 * field whose attribute text, or its name when the attribute is absent, equals the input.
 */
using System;
using System.Linq;
using System.Reflection;
using Utility.Toolbox.Extensions;

namespace Utility.Toolbox.Extensions
{
    /// <summary>
    /// 為 Enum提供的Extension
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        ///  取得EnumItem標籤的內容
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetDescription(this Enum value)
        {
            // A value with no matching field, such as a combined flags value whose ToString is "A,
            // B", or a member without this attribute, leaves a null and makes the next line throw
            // NullReferenceException.
            DescriptionAttribute attribute = value.GetType().GetRuntimeField(value.ToString()).GetCustomAttribute<DescriptionAttribute>();
            return attribute.Description;
        }

        /// <summary>
        /// 取得EnumItem被選取的狀態
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetDescriptionSelected(this Enum value)
        {
            // Same lookup as GetDescription. A member without DescriptionSelectedAttribute throws
            // at the next line.
            DescriptionSelectedAttribute attribute = value.GetType().GetRuntimeField(value.ToString()).GetCustomAttribute<DescriptionSelectedAttribute>();
            return attribute.DescriptionSelected;
        }

        /// <summary>
        /// 取得EnumItem顯示名稱
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetName(this Enum value)
        {
            // Same lookup. A member without NameAttribute throws when its Name is read.
            NameAttribute attribute = value.GetType().GetRuntimeField(value.ToString()).GetCustomAttribute<NameAttribute>();
            return attribute.Name;
        }

        /// <summary>
        /// 取得EnumItem Code
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetCode(this Enum value)
        {
            // Same lookup. A member without CodeAttribute throws when its Code is read.
            CodeAttribute attribute = value.GetType().GetRuntimeField(value.ToString()).GetCustomAttribute<CodeAttribute>();
            return attribute.Code;
        }

        //取得自訂義屬性
        private static TAttribute GetAttribute<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            var enumType = value.GetType();
            var name = Enum.GetName(enumType, value);
            // SingleOrDefault gives null when the attribute is absent and throws if the member
            // carries more than one of that type.
            return enumType.GetRuntimeField(name).GetCustomAttributes(false).OfType<TAttribute>().SingleOrDefault();
        }



        //依據所需的屬性名稱(Description)與其值，確認是否含此值
        public static  T GetValueFromDescription<T>(string description)
        {
            Type type = typeof(T);
            // Any non-enum T is rejected before scanning.
            if (!type.IsEnum) throw new InvalidOperationException();

            foreach (var field in type.GetFields())
            {
                DescriptionAttribute attribute = Attribute.GetCustomAttribute(field,typeof(DescriptionAttribute)) as DescriptionAttribute;

                // A field with the attribute matches only on its Description text, never on its
                // own name. A field without it matches on its name, compared case-sensitively.
                if (attribute != null)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }
            // No match gives default(T), the enum value whose underlying number is 0, whether or
            // not a member has that value.
            return default(T);
        }

        //依據所需的屬性名稱(Code)與其值，確認是否含此值
        public static T GetValueFromCode<T>(this string code)
        {
            Type type = typeof(T);
            if (!type.IsEnum) throw new InvalidOperationException();

            foreach (var field in type.GetFields())
            {
                CodeAttribute attribute = Attribute.GetCustomAttribute(field, typeof(CodeAttribute)) as CodeAttribute;

                if (attribute != null)
                {
                    if (attribute.Code == code)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == code)
                        return (T)field.GetValue(null);
                }
            }
            return default(T);
        }

        //依據所需的屬性名稱(Name)與其值，確認是否含此值
        public static T GetValueFromName<T>(string name)
        {
            Type type = typeof(T);
            if (!type.IsEnum) throw new InvalidOperationException();

            foreach (var field in type.GetFields())
            {
                NameAttribute attribute = Attribute.GetCustomAttribute(field, typeof(NameAttribute)) as NameAttribute;

                if (attribute != null)
                {
                    if (attribute.Name == name)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == name)
                        return (T)field.GetValue(null);
                }
            }
            return default(T);
        }



    }
}
