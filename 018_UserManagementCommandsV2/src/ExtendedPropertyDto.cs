/*
 * Holds one extended property row. Name is the dictionary key, and Value is a formula that
 * AddUserOperator and UpdateUserOperator evaluate each time they run.
 */
using System.ComponentModel.DataAnnotations;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

public class ExtendedPropertyDto
{
    [Required]
    [ResourcesDisplayName("UserManagement_ExtendedProperties_Name")]
    public string Name { get; set; }

    [FormulaProperty]
    [ResourcesDisplayName("UserManagement_ExtendedProperties_Value")]
    public object Value { get; set; }
}
