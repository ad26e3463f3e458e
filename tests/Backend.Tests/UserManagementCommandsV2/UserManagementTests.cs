/*
 * Drives the user, role, organization and import/export management commands against one
 * ServerCommandExecuteContext per test. That context holds the user store, the named parameters
 * where operations write ids and results, and the logged-in user. Run sets a numeric operation
 * code, asks the matching provider for its operator, copies an anonymous object's properties onto
 * it by name through reflection, and executes the command. Most tests seed two users and a role
 * first. They then chain operations that pass ids through context parameters and assert on the
 * store's contents or on the error code.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using UserManagementCommandsV2;
using Xunit;

namespace Backend.Tests
{
    // Each operation is chosen as the designer does, through the command's operator provider.
    public class UserManagementTests
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test starts with its
        /// own empty context.
        /// </summary>
        readonly ServerCommandExecuteContext _context = new ServerCommandExecuteContext();

        async Task<ExecuteResult> Run(CommandBase command, ICommandOperatorProvider provider, object type, object properties)
        {
            // The boxed enum is unboxed to int, which needs an int-based enum; that number as
            // text, such as "501", keys the provider's operator lookup.
            command.OperationType = ((int)type).ToString();
            var commandOperator = (ObjectPropertyBase)provider.GetCommandOperator(command.OperationType);
            // Each anonymous property must name a public settable operator property, or
            // GetProperty returns null and SetValue throws. Values are copied as they are, so
            // flags and modes arrive as strings like "false".
            foreach (var property in properties.GetType().GetProperties())
                commandOperator.GetType().GetProperty(property.Name).SetValue(commandOperator, property.GetValue(properties));
            command.CommandOperator = commandOperator;
            // Every call runs against the same context, so users, roles and parameters carry over
            // from one step to the next.
            return await command.ExecuteAsync(_context);
        }

        /// <summary>
        /// Each helper pairs one command type with its own provider and operation enum.
        /// </summary>
        Task<ExecuteResult> User(UserOperationType type, object properties) => Run(new UserManagementCommand(), new UserCommandOperatorProvider(), type, properties);
        Task<ExecuteResult> Role(RoleOperationType type, object properties) => Run(new RoleManagementCommand(), new RoleCommandOperatorProvider(), type, properties);
        Task<ExecuteResult> Organization(OrganizationOperationType type, object properties) => Run(new OrganizationManagementCommand(), new OrganizationCommandOperatorProvider(), type, properties);

        async Task TwoUsersAndARole()
        {
            await User(UserOperationType.AddUser, new { UserName = "ann", Email = "a@x", Password = "pw" });
            await User(UserOperationType.AddUser, new { UserName = "bob", Email = "b@x", Password = "pw" });
            // NewId names the context parameter that receives the new role's id; later steps read
            // it back from "RoleId".
            await Role(RoleOperationType.AddRole, new { RoleName = "admins", NewId = "RoleId" });
        }

        [Fact]
        public async Task UsersAreAddedUpdatedDisabledAndDeleted()
        {
            await TwoUsersAndARole();
            await User(UserOperationType.UpdateUser, new { UserName = "ann", FullName = "Ann A", Email = "ann@x" });
            // Validity, password and delete operations take comma-separated user name lists.
            await User(UserOperationType.SetUsersValidity, new { UserNames = "bob", IsValid = "false" });
            await User(UserOperationType.SetUsersPassword, new { UserNames = "ann", Password = "new" });
            Assert.Equal("Ann A", _context.UserInfos.Data.Users["ann"].FullName);
            Assert.False(_context.UserInfos.Data.Users["bob"].IsEnabled);
            Assert.Equal("new", _context.UserInfos.Data.Users["ann"].Password);
            await User(UserOperationType.DeleteUsers, new { UserNames = "bob" });
            // After bob is deleted, only ann remains as a key.
            Assert.Equal(new[] { "ann" }, _context.UserInfos.Data.Users.Keys);
        }

        [Fact]
        public async Task LoginChecksThePasswordAndLogoutSignsOut()
        {
            await TwoUsersAndARole();
            // A wrong password gives 500 and leaves LoggedInUser null; the right one gives 0 and
            // records "ann".
            Assert.Equal(500, (await User(UserOperationType.Login, new { UserName = "ann", Password = "wrong" })).ErrCode);
            Assert.Null(_context.LoggedInUser);
            Assert.Equal(0, (await User(UserOperationType.Login, new { UserName = "ann", Password = "pw" })).ErrCode);
            Assert.Equal("ann", _context.LoggedInUser);
            await User(UserOperationType.Logout, new { });
            // Logout adds exactly one entry to the store's LoggedOut list.
            Assert.Single(_context.UserInfos.LoggedOut);
        }

        [Fact]
        public async Task RolesOfAUserAreSetAndReadBack()
        {
            await TwoUsersAndARole();
            // AddRole stored the id in the RoleId parameter; it is read as text here because
            // id-list fields are strings.
            var roleId = _context.Parameters["RoleId"].ToString();
            await Role(RoleOperationType.AddRole, new { RoleName = "editors", NewId = "Editors" });
            await User(UserOperationType.AddUsersToRoles, new { UserNames = "ann,bob", RoleIds = roleId });
            await Role(RoleOperationType.RemoveUsersFromRoles, new { RoleIds = roleId, UserNames = "bob" });
            // Admins is made to own editors, so ann, still in admins, reports both roles. Bob,
            // removed from admins, reports none.
            await Role(RoleOperationType.AddRoleOwnedPermissions, new { RoleId = roleId, OwnedRoleIds = _context.Parameters["Editors"].ToString(), InheritedType = "0" });
            await User(UserOperationType.GetUserOwnedRoles, new { UserName = "ann", OwnedRoles = "Roles" });
            // Owned roles come back as one comma-joined string of names.
            Assert.Equal("admins,editors", _context.Parameters["Roles"]);
            await User(UserOperationType.GetUserOwnedRoles, new { UserName = "bob", OwnedRoles = "Roles" });
            // A user with no roles gets an empty string rather than no parameter.
            Assert.Equal("", _context.Parameters["Roles"]);
        }

        [Fact]
        public async Task TheOwnedRolesVariableIsDeclared()
        {
            var command = new UserManagementCommand { CommandOperator = new GetUserOwnedRolesOperator { OwnedRoles = "Roles" } };
            // The command reports the OwnedRoles variable name as its only generated parameter.
            Assert.Equal("Roles", command.GetGenerateParams().Single().ParamName);
        }

        [Fact]
        public async Task RoleFoldersHoldMovedRoles()
        {
            await TwoUsersAndARole();
            // Ids are stored in parameters as boxed ints, so this unboxing cast works and ToString
            // supplies the string fields.
            var roleId = (int)_context.Parameters["RoleId"];
            await Role(RoleOperationType.AddRoleFolder, new { FolderName = "team", NewId = "FolderId" });
            var folderId = (int)_context.Parameters["FolderId"];
            // This MovePositionType text places the dragged role under the dropped folder, as the
            // ParentId check confirms.
            await Role(RoleOperationType.MoveRoleOrFolder, new { DragNodeId = roleId.ToString(), IsDraggedRole = "true", DropNodeId = folderId.ToString(), IsDroppedRole = "false", MovePositionType = "移动为子节点" });
            Assert.Equal(folderId, _context.UserInfos.Data.Roles[roleId].ParentId);
            await Role(RoleOperationType.DeleteRoleFolders, new { FolderIds = folderId.ToString() });
            // Deleting the folder keeps its role but resets the role's ParentId to null.
            Assert.Null(_context.UserInfos.Data.Roles[roleId].ParentId);
            await Role(RoleOperationType.DeleteRoles, new { RoleIds = roleId.ToString() });
            // Deleting the only role leaves the roles map empty.
            Assert.Empty(_context.UserInfos.Data.Roles);
        }

        [Fact]
        public async Task OrganizationsAreLinkedMovedAndDeleted()
        {
            await TwoUsersAndARole();
            await Organization(OrganizationOperationType.AddOrganization, new { OrganizationName = "sales", NewId = "Sales" });
            await Organization(OrganizationOperationType.AddOrganization, new { OrganizationName = "north", NewId = "North" });
            string sales = _context.Parameters["Sales"].ToString(), north = _context.Parameters["North"].ToString(), role = _context.Parameters["RoleId"].ToString();
            await Organization(OrganizationOperationType.AddUsersToOrganizations, new { OrganizationIds = sales, UserNames = "ann,bob" });
            await Organization(OrganizationOperationType.SetOrganizationLeaders, new { OrganizationId = sales, UserNames = "ann" });
            await Organization(OrganizationOperationType.AddOrganizationsToRoles, new { OrganizationIds = sales, RoleIds = role });
            await User(UserOperationType.GetUserOwnedRoles, new { UserName = "bob", OwnedRoles = "Roles" });
            // Bob holds admins only through sales, the organization linked to that role.
            Assert.Equal("admins", _context.Parameters["Roles"]);
            // With position "1", north stays at the top level with a null ParentId; "0" below
            // makes it a child of sales.
            await Organization(OrganizationOperationType.MoveOrganization, new { OrganizationId = north, TargetOrganizationId = sales, MovePositionType = "1" });
            Assert.Null(_context.UserInfos.Data.Organizations[int.Parse(north)].ParentId);
            await Organization(OrganizationOperationType.MoveOrganization, new { OrganizationId = north, TargetOrganizationId = sales, MovePositionType = "0" });
            Assert.Equal(int.Parse(sales), _context.UserInfos.Data.Organizations[int.Parse(north)].ParentId);
            await Organization(OrganizationOperationType.DeleteOrganizations, new { OrganizationIds = sales });
            Assert.Empty(_context.UserInfos.Data.Organizations);
            // Deleting sales also removes its child north and every membership record.
            Assert.Empty(_context.UserInfos.Data.Members);
        }

        [Fact]
        public async Task AnUnknownIdGivesTheCommandsError()
        {
            await TwoUsersAndARole();
            // Role id 99 does not exist, so the command fails with 500 and names the id in its
            // message.
            var result = await User(UserOperationType.AddUsersToRoles, new { UserNames = "ann", RoleIds = "99" });
            Assert.Equal(500, result.ErrCode);
            Assert.Contains("99", result.Message);
            // An id list is required unless the operator says otherwise.
            Assert.Equal(500, (await Role(RoleOperationType.DeleteRoles, new { RoleIds = "" })).ErrCode);
        }

        [Fact]
        public async Task ExportThenImportRestoresTheStore()
        {
            await TwoUsersAndARole();
            var file = Path.GetTempFileName();
            var command = new ImportExportManagementCommand();
            // Export writes to FilePath while import below reads from FileName, with a text Mode
            // value.
            await Run(command, new ImportExportCommandProvider(), ImportExportOperationType.ExportToExcel, new { FilePath = file });
            await User(UserOperationType.DeleteUsers, new { UserNames = "ann,bob" });
            var result = await Run(command, new ImportExportCommandProvider(), ImportExportOperationType.ImportFromExcel, new { FileName = file, Mode = "覆盖模式" });
            Assert.Equal(0, result.ErrCode);
            // Keys are sorted because the restored order is not asserted; both deleted users are
            // back.
            Assert.Equal(new[] { "ann", "bob" }, _context.UserInfos.Data.Users.Keys.OrderBy(k => k));
            File.Delete(file);
        }

        [Fact]
        public async Task CaptionsAndThePortalUrl()
        {
            // A command's ToString ends with the caption of its operation code: 501 is the
            // get-roles user operation and 403 the set-organizations role operation.
            Assert.EndsWith(": Get the user's roles", new UserManagementCommand { OperationType = "501" }.ToString());
            Assert.EndsWith(": Set organizations for roles", new RoleManagementCommand { OperationType = "403" }.ToString());
            _context.UserInfos.UserServiceURL = "http://127.0.0.1:5000/UserService";
            // The portal URL command copies the store's UserServiceURL into the parameter named by
            // ResultProperty.
            await new GetAdminPortalUrlCommand { ResultProperty = "Url" }.ExecuteAsync(_context);
            Assert.Equal("http://127.0.0.1:5000/UserService", _context.Parameters["Url"]);
        }
    }
}
