/*
 * Marks operators that write output parameters. GetUserOwnedRolesOperator implements it to report
 * the parameter it fills.
 */
using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;

namespace UserManagementCommandsV2;

public interface IContainsResultOperator
{
    IEnumerable<GenerateParam> GetGenerateParams();
}
