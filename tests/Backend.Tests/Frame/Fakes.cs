/*
 * Builds a command's designer by reflection: it reads the command's DesignerAttribute, loads that
 * type from the command's own assembly, and calls its first constructor, passing the builder
 * context only when that constructor takes a parameter.
 */
using GrapeCity.Forguncy.Plugin;

namespace Backend.Tests
{
    public static class Designers
    {
        // The designer a command names in its [Designer] attribute, as the host creates it.
        public static T For<T>(GrapeCity.Forguncy.Commands.Command command, GrapeCity.Forguncy.Commands.IBuilderCommandContext context) where T : class
        {
            var name = ((System.ComponentModel.DesignerAttribute)System.Attribute.GetCustomAttribute(command.GetType(), typeof(System.ComponentModel.DesignerAttribute))).DesignerTypeName;
            // Only the type name before the first comma is looked up, and the true flag makes a
            // missing type throw instead of returning null.
            var type = command.GetType().Assembly.GetType(name.Split(',')[0].Trim(), true);
            var ctor = type.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)[0];
            var designer = (GrapeCity.Forguncy.Commands.CommandDesigner)ctor.Invoke(ctor.GetParameters().Length == 0 ? new object[0] : new object[] { context });
            designer.Command = command;
            // The as cast yields null when the designer does not implement T.
            return designer as T;
        }
    }
}
