/*
 * Declares a lookup that returns an ICommandOperator for a string type key.
 */
namespace UserManagementCommandsV2;

public interface ICommandOperatorProvider
{
    ICommandOperator GetCommandOperator(string type);
}
