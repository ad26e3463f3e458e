/*
 * Maps an operation type string to a new operator instance for the user management command. The
 * string is first resolved into a UserOperationType, and a string that does not resolve yields
 * null. A resolved value without a case throws NotSupportedException carrying the value's name,
 * and each listed case creates a fresh operator. LoginOperator and LogoutOperator are among the
 * cases; none of the role-level operators such as AddUsersToRolesOnRoleOperator are created here.
 */
using GrapeCity.Forguncy.Commands;
using System;

namespace UserManagementCommandsV2
{
  public class UserCommandOperatorProvider : ICommandOperatorProvider
  {
    /// <summary>
    /// A new operator is built on every call, so no operator instance is shared between calls made
    /// through this provider.
    /// </summary>
    public ICommandOperator GetCommandOperator(string type)
    {
      if (CommandOperatorProviderExtensions.TryResolveEnumParam(this, type, out UserOperationType userOperationType))
      {
        switch (userOperationType)
        {
          case UserOperationType.Login:
            return new LoginOperator();
          case UserOperationType.Logout:
            return new LogoutOperator();
          case UserOperationType.AddUser:
            return new AddUserOperator();
          case UserOperationType.UpdateUser:
            return new UpdateUserOperator();
          case UserOperationType.DeleteUsers:
            return new DeleteUsersOperator();
          case UserOperationType.SetUsersValidity:
            return new SetUsersValidityOperator();
          case UserOperationType.SetUsersPassword:
            return new SetUsersPasswordOperator();
          case UserOperationType.AddUsersToRoles:
            return new AddUsersToRolesOnUserOperator();
          case UserOperationType.RemoveUsersFromRoles:
            return new RemoveUsersFromRolesOnUserOperator();
          case UserOperationType.SetRolesForUsers:
            return new SetRolesForUsersOperator();
          case UserOperationType.AddUsersToOrganizations:
            return new AddUsersToOrganizationsOnUserOperator();
          case UserOperationType.RemoveUsersFromOrganizations:
            return new RemoveUsersFromOrganizationsOnUserOperator();
          case UserOperationType.SetOrganizationsForUsers:
            return new SetOrganizationsForUsersOperator();
          case UserOperationType.GetUserOwnedRoles:
            return new GetUserOwnedRolesOperator();
          default:
            // Adding a UserOperationType member without a matching case makes this branch throw
            // for that member.
            throw new NotSupportedException(userOperationType.ToString());
        }
      }
      // Returning null rather than throwing separates an unresolvable string from an unsupported
      // operation.
      return null;
    }

  }
}
