/*
 * Designer logic that swaps the command's operator object when the user picks a different
 * operation type. OnPropertyEditorChanged asks the subclass's OperatorProvider for a fresh
 * operator, copies over public property values whose names match the old operator's, and stores
 * the result in the CommandOperator editor entry. Non-string values, and types for which the
 * provider returns null, leave the current operator in place. Every path still ends in the base
 * handler.
 */
using System.Linq;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public abstract class CommandDesignerBase : CommandDesigner
    {
        /// <summary>
        /// Maps an OperationType string to a new operator instance. Each concrete designer supplies
        /// its own provider.
        /// </summary>
        protected abstract ICommandOperatorProvider OperatorProvider { get; }

        public override void OnPropertyEditorChanged(string propertyName, object propertyValue, System.Collections.Generic.Dictionary<string, IEditorSettingsDataContext> properties)
        {
            if (propertyName != nameof(CommandBase.OperationType))
            {
                base.OnPropertyEditorChanged(propertyName, propertyValue, properties);
                return;
            }
            
            if(propertyValue is not string operationType)
            {
                base.OnPropertyEditorChanged(propertyName, propertyValue, properties);
                return;
            }

            if (OperatorProvider.GetCommandOperator(operationType) is not ObjectPropertyBase commandOperator)
            {
                base.OnPropertyEditorChanged(propertyName, propertyValue, properties);
                return;
            }
            var oldCommandOperator = properties[nameof(CommandBase.CommandOperator)].Value;
            // Carries shared inputs such as OrganizationId or UserIds across the switch, so they
            // need not be entered again.
            TryCopySameProperties(oldCommandOperator, commandOperator);
            
            properties[nameof(CommandBase.CommandOperator)].Value = commandOperator;

            base.OnPropertyEditorChanged(propertyName, propertyValue, properties);
        }

        /// <summary>
        /// Matches properties by name only and assigns each value as it is.
        /// </summary>
        private void TryCopySameProperties(object previousValue, object newValue)
        {
            var previousProperties = previousValue.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).ToDictionary(p => p.Name, p => p);
            foreach (var newProperty in newValue.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (previousProperties.TryGetValue(newProperty.Name, out var oldProperty))
                {
                    newProperty.SetValue(newValue, oldProperty.GetValue(previousValue));
                }
            }
        }
    }
}
