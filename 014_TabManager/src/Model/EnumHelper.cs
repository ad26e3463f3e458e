/*
 * Extension methods that read attributes placed on enum members through reflection. The
 * description helper returns an empty string when no description exists.
 */
using System;
using System.ComponentModel;

namespace TabManager.Model
{
    public static class EnumHelper
    {
        //各种扩展方法
        /// <summary>
        /// 获取特性
        /// </summary>
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute
        {
            // The value must be a named member, because its field is found by its ToString() name.
            // Only the first attribute of type T is returned, and inherited attributes are not
            // searched.
            object[] objs = enumVal.GetType().GetMember(enumVal.ToString())[0].GetCustomAttributes(typeof(T), false);
            if (objs.Length == 0)
            {
                return null;
            }

            return (T)objs[0];
        }
    
        /// <summary>
        /// 获取枚举类子段Description特性的描述
        /// 如果没有描述说明，就返回空字符串
        /// 使用反射
        /// </summary>
        /// <param name="enumValue"> 枚举值 </param>
        /// <returns> 如果包含描述说明Description，就返回描述说明 ，否则返回空字符串</returns>
        public static string GetAttributeDescription(this Enum enumValue)
        {
            // GetCustomAttributes matches subclasses too, so a ResourcesDescriptionAttribute is
            // found here and returns its localized text.
            DescriptionAttribute attribute = enumValue.GetAttributeOfType<DescriptionAttribute>();

            if (attribute != null)
            {
                return attribute.Description;
            }

            return string.Empty;
        }

    }
}
