/*
 * Binding converters: one turns an enum value into display text taken from its Description
 * attribute, one maps true to Hidden and false to Visible, and one negates a bool in both
 * directions.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace PostDataToWebApi.Controls
{
    public class EnumDescriptionConverter: System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Enum)
            {
                // Reads the DescriptionAttribute on the enum field whose name equals
                // value.ToString().
                DescriptionAttribute descriptionAttribute = Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()), typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (descriptionAttribute != null)
                {
                    // A ResourcesDescriptionAttribute already holds the display text. A plain
                    // DescriptionAttribute's text is used as a key into the project's resources,
                    // and a key with no resource gives null.
                    ResourcesDescriptionAttribute attribute = descriptionAttribute as ResourcesDescriptionAttribute;
                    if (attribute != null)
                    {
                        return attribute?.Description;
                    }  
                    else
                    {
                        return PostDataToWebApi.Properties.Resources.ResourceManager.GetString(descriptionAttribute?.Description);
                    }
                }
                else
                {
                    // Members with no description show their member name.
                    return value.ToString();
                }
            }
            else
            {
                // Non-enum input, null included, converts to null.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class BoolToVisibilityInverseConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed bool; true hides the element.
            if ((bool)value)
                return System.Windows.Visibility.Hidden;
            else
                return System.Windows.Visibility.Visible;  // 不能是collapsed，会导致popup预览不显示
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class InverseBoolConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
                return false;
            else
                return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation undoes itself, so converting back is the same operation.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
