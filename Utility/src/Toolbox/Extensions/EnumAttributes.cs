/*
 * Defines four attributes that may be placed only on fields. Each stores the one string given to
 * its constructor and exposes it read-only. AttributeUsage leaves AllowMultiple false, so a field
 * can carry at most one of each.
 */
using System;

namespace Utility.Toolbox.Extensions
{
    /// <summary>
    /// EnumItem標籤的內容, 由GetDescription讀取
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description)
        {
            Description = description;
        }

        /// <summary>
        /// The value is stored as given, so a null argument reads back as null.
        /// </summary>
        public string Description { get; }
    }

    /// <summary>
    /// EnumItem被選取時的內容, 由GetDescriptionSelected讀取
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DescriptionSelectedAttribute : Attribute
    {
        public DescriptionSelectedAttribute(string descriptionSelected)
        {
            DescriptionSelected = descriptionSelected;
        }

        public string DescriptionSelected { get; }
    }

    /// <summary>
    /// EnumItem顯示名稱, 由GetName讀取
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NameAttribute : Attribute
    {
        public NameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// EnumItem Code, 由GetCode讀取
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CodeAttribute : Attribute
    {
        public CodeAttribute(string code)
        {
            Code = code;
        }

        public string Code { get; }
    }
}
