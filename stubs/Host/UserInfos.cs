// Stand-in for the host's user service, a sign-in service that is not rebuilt here: a plain
// in-memory store of users, roles, role folders, organizations and their links, which the user
// management calls really change and read. Export writes the store to a plain JSON file and import
// reads one back (merged into the store, or in place of it). Passwords are kept as given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace GrapeCity.Forguncy.ServerApi
{
    /// <summary>
    /// Keeps users, roles, role folders and organizations in one in-memory Store, and holds the
    /// links between them as sets of tuples that the user management calls change and read
    /// directly. Roles, role folders and organizations all draw their ids from the one NextId
    /// counter, so an id is not shared between the three kinds. Most calls first resolve the given
    /// user names and role or organization ids through the User, Get, Roles and Organizations
    /// helpers, which throw on a name or id the store lacks. The calls that set a whole list of
    /// links first clear the matching links and then hand over to the matching Add call.
    /// ImportFromExcelAsync and ExportToExcelAsync read and write the whole store as JSON through
    /// Newtonsoft.Json, and passwords are stored and compared exactly as given.
    /// </summary>
    public enum AuthMode
    {
        Forguncy,
        Windows,
        ThirdParty,
    }

    public class UserInfo
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public bool IsEnabled { get; set; } = true;
        public Dictionary<string, string> ExtendedProperties { get; set; } = new Dictionary<string, string>();
    }

    public interface IUserInfos
    {
        string UserServiceURL { get; }
        AuthMode AuthenticationMode { get; }
        Task<UserInfo> GetUserInfoAsync(string userName);
        Task<string> GetValidateErrorAsync(string userName, string password);
        Task LogoutAsync(HttpContext context);
        Task AddUserAsync(string userName, string password, string email, string fullName, Dictionary<string, string> extendedProperties);
        Task UpdateUserAsync(string userName, string email, string fullName, Dictionary<string, string> extendedProperties);
        Task DeleteUsersAsync(List<string> userNames);
        Task SetUsersValidityAsync(List<string> userNames, bool isValid);
        Task SetUsersPasswordAsync(List<string> userNames, string password);
        Task AddUsersToRolesAsync(List<int> roleIds, List<string> userNames);
        Task RemoveUsersFromRolesAsync(List<int> roleIds, List<string> userNames);
        Task SetRolesForUsersAsync(List<string> userNames, List<int> roleIds);
        Task SetUsersForRolesAsync(List<int> roleIds, List<string> userNames);
        Task<IEnumerable<string>> GetRolesOfUserOwnedPermissionsAsync(string userName);
        Task<int> AddRoleAsync(string roleName, string description, int? parentFolderId);
        Task UpdateRoleAsync(int roleId, string roleName, string description, int? parentFolderId);
        Task DeleteRolesAsync(List<int> roleIds);
        Task<int> AddRoleFolderAsync(string folderName, int? parentFolderId);
        Task UpdateRoleFolderAsync(int folderId, string folderName, int? parentFolderId);
        Task DeleteRoleFoldersAsync(List<int> folderIds);
        Task MoveRoleOrFolderAsync(int dragNodeId, bool isDraggedRole, int dropNodeId, bool isDroppedRole, int movePositionType);
        Task AddRoleOwnedPermissionsAsync(int roleId, List<int> ownedRoleIds, int type);
        Task RemoveRoleOwnedPermissionsAsync(int roleId, List<int> ownedRoleIds, int type);
        Task SetRoleOwnedPermissionsAsync(int roleId, List<int> ownedRoleIds, int type);
        Task<int> AddOrganizationAsync(string name, int? parentId, int? levelId);
        Task UpdateOrganizationAsync(int id, string name, int? parentId, int? levelId);
        Task DeleteOrganizationsAsync(List<int> ids);
        Task MoveEntireOrganizationAsync(int id, int targetId, int movePositionType);
        Task AddUsersToOrganizationsAsync(List<int> organizationIds, List<string> userNames);
        Task RemoveUsersFromOrganizationsAsync(List<int> organizationIds, List<string> userNames);
        Task SetOrganizationsForUsersAsync(List<string> userNames, List<int> organizationIds);
        Task SetUsersForOrganizationsAsync(List<int> organizationIds, List<string> userNames);
        Task AddOrganizationLeadersAsync(int organizationId, List<string> userNames);
        Task RemoveOrganizationLeadersAsync(int organizationId, List<string> userNames);
        Task SetOrganizationLeadersAsync(int organizationId, List<string> userNames);
        Task AddOrganizationMembersRolesAsync(int organizationId, List<string> userNames, List<int> organizationRoleIds);
        Task RemoveOrganizationMembersRolesAsync(int organizationId, List<string> userNames, List<int> organizationRoleIds);
        Task SetOrganizationMembersRolesAsync(int organizationId, List<string> userNames, List<int> organizationRoleIds);
        Task AddOrganizationsToRolesAsync(List<int> roleIds, List<int> organizationIds, bool? isEffectedForSubOrganizations);
        Task RemoveOrganizationsFromRolesAsync(List<int> roleIds, List<int> organizationIds);
        Task SetOrganizationsForRolesAsync(List<int> roleIds, List<int> organizationIds, bool? isEffectedForSubOrganizations);
        Task SetRolesForOrganizationsAsync(List<int> organizationIds, List<int> roleIds, bool? isEffectedForSubOrganizations);
        Task<string> ImportFromExcelAsync(string fileName, int mode);
        Task ExportToExcelAsync(string filePath);
    }

    public class UserInfos : IUserInfos
    {
        public class Node
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public int? ParentId { get; set; }
            public int? LevelId { get; set; }
        }

        public class Store
        {
            public Dictionary<string, UserInfo> Users { get; set; } = new Dictionary<string, UserInfo>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<int, Node> Roles { get; set; } = new Dictionary<int, Node>();
            public Dictionary<int, Node> RoleFolders { get; set; } = new Dictionary<int, Node>();
            public Dictionary<int, Node> Organizations { get; set; } = new Dictionary<int, Node>();
            public HashSet<(string User, int Role)> UserRoles { get; set; } = new HashSet<(string, int)>();
            public HashSet<(int Role, int Owned, int Type)> OwnedPermissions { get; set; } = new HashSet<(int, int, int)>();
            public HashSet<(string User, int Organization)> Members { get; set; } = new HashSet<(string, int)>();
            public HashSet<(string User, int Organization)> Leaders { get; set; } = new HashSet<(string, int)>();
            public HashSet<(string User, int Organization, int Role)> MemberRoles { get; set; } = new HashSet<(string, int, int)>();
            public HashSet<(int Role, int Organization, bool Sub)> OrganizationRoles { get; set; } = new HashSet<(int, int, bool)>();
            public int NextId { get; set; } = 1;
        }

        public Store Data { get; private set; } = new Store();
        public string UserServiceURL { get; set; }
        public AuthMode AuthenticationMode { get; set; } = AuthMode.Forguncy;
        public List<string> LoggedOut { get; } = new List<string>();

        private UserInfo User(string name) => Data.Users.TryGetValue(name ?? "", out var user) ? user : throw new Exception("No user named " + name);
        private IEnumerable<UserInfo> Users(List<string> names) => names.Select(User).ToList();
        private static Node Get(Dictionary<int, Node> nodes, int id, string kind) => nodes.TryGetValue(id, out var node) ? node : throw new Exception($"No {kind} with id {id}");
        private List<int> Roles(List<int> ids) => (ids ?? new List<int>()).Select(id => Get(Data.Roles, id, "role").Id).ToList();
        private List<int> Organizations(List<int> ids) => (ids ?? new List<int>()).Select(id => Get(Data.Organizations, id, "organization").Id).ToList();
        private int Add(Dictionary<int, Node> nodes, Node node)
        {
            node.Id = Data.NextId++;
            nodes[node.Id] = node;
            return node.Id;
        }

        /// <summary>For a move: the new parent, inside the drop node or beside it.</summary>
        private static int? NewParent(Node drop, bool dropIsContainer, int position) =>
            position == 0 && dropIsContainer ? drop.Id : drop.ParentId;

        public Task<UserInfo> GetUserInfoAsync(string userName) =>
            Task.FromResult(Data.Users.TryGetValue(userName ?? "", out var user) ? user : null);

        public Task<string> GetValidateErrorAsync(string userName, string password) =>
            Task.FromResult(Data.Users.TryGetValue(userName ?? "", out var user) && user.Password == password ? null : "The user name or password is wrong.");

        public Task LogoutAsync(HttpContext context)
        {
            LoggedOut.Add(context?.User?.Identity?.Name ?? "");
            return Task.CompletedTask;
        }

        public Task AddUserAsync(string userName, string password, string email, string fullName, Dictionary<string, string> extendedProperties)
        {
            if (Data.Users.ContainsKey(userName)) throw new Exception("A user named " + userName + " exists already");
            Data.Users[userName] = new UserInfo { UserName = userName, Password = password, Email = email, FullName = fullName, ExtendedProperties = extendedProperties ?? new Dictionary<string, string>() };
            return Task.CompletedTask;
        }

        public Task UpdateUserAsync(string userName, string email, string fullName, Dictionary<string, string> extendedProperties)
        {
            var user = User(userName);
            user.Email = email ?? user.Email;
            user.FullName = fullName ?? user.FullName;
            foreach (var item in extendedProperties ?? new Dictionary<string, string>()) user.ExtendedProperties[item.Key] = item.Value;
            return Task.CompletedTask;
        }

        public Task DeleteUsersAsync(List<string> userNames)
        {
            foreach (var user in Users(userNames))
            {
                Data.Users.Remove(user.UserName);
                Data.UserRoles.RemoveWhere(l => l.User == user.UserName);
                Data.Members.RemoveWhere(l => l.User == user.UserName);
                Data.Leaders.RemoveWhere(l => l.User == user.UserName);
                Data.MemberRoles.RemoveWhere(l => l.User == user.UserName);
            }
            return Task.CompletedTask;
        }

        public Task SetUsersValidityAsync(List<string> userNames, bool isValid)
        {
            foreach (var user in Users(userNames)) user.IsEnabled = isValid;
            return Task.CompletedTask;
        }

        public Task SetUsersPasswordAsync(List<string> userNames, string password)
        {
            foreach (var user in Users(userNames)) user.Password = password;
            return Task.CompletedTask;
        }

        public Task AddUsersToRolesAsync(List<int> roleIds, List<string> userNames)
        {
            foreach (var user in Users(userNames)) foreach (var role in Roles(roleIds)) Data.UserRoles.Add((user.UserName, role));
            return Task.CompletedTask;
        }

        public Task RemoveUsersFromRolesAsync(List<int> roleIds, List<string> userNames)
        {
            foreach (var user in Users(userNames)) foreach (var role in Roles(roleIds)) Data.UserRoles.Remove((user.UserName, role));
            return Task.CompletedTask;
        }

        public Task SetRolesForUsersAsync(List<string> userNames, List<int> roleIds)
        {
            foreach (var user in Users(userNames)) Data.UserRoles.RemoveWhere(l => l.User == user.UserName);
            return AddUsersToRolesAsync(roleIds, userNames);
        }

        public Task SetUsersForRolesAsync(List<int> roleIds, List<string> userNames)
        {
            foreach (var role in Roles(roleIds)) Data.UserRoles.RemoveWhere(l => l.Role == role);
            return AddUsersToRolesAsync(roleIds, userNames);
        }

        /// <summary>The names of the user's roles: its own, its organizations', and those they possess.</summary>
        public Task<IEnumerable<string>> GetRolesOfUserOwnedPermissionsAsync(string userName)
        {
            var user = User(userName);
            var organizations = Data.Members.Where(l => l.User == user.UserName).Select(l => l.Organization).ToHashSet();
            var roles = Data.UserRoles.Where(l => l.User == user.UserName).Select(l => l.Role)
                .Concat(Data.OrganizationRoles.Where(l => organizations.Contains(l.Organization)).Select(l => l.Role)).ToHashSet();
            roles.UnionWith(Data.OwnedPermissions.Where(p => roles.Contains(p.Role) && p.Type == 0).Select(p => p.Owned).ToList());
            return Task.FromResult<IEnumerable<string>>(roles.Where(Data.Roles.ContainsKey).Select(id => Data.Roles[id].Name).OrderBy(n => n).ToList());
        }

        public Task<int> AddRoleAsync(string roleName, string description, int? parentFolderId)
        {
            if (parentFolderId != null) Get(Data.RoleFolders, parentFolderId.Value, "role folder");
            return Task.FromResult(Add(Data.Roles, new Node { Name = roleName, Description = description, ParentId = parentFolderId }));
        }

        public Task UpdateRoleAsync(int roleId, string roleName, string description, int? parentFolderId)
        {
            var role = Get(Data.Roles, roleId, "role");
            role.Name = roleName ?? role.Name;
            role.Description = description ?? role.Description;
            role.ParentId = parentFolderId;
            return Task.CompletedTask;
        }

        public Task DeleteRolesAsync(List<int> roleIds)
        {
            foreach (var role in Roles(roleIds))
            {
                Data.Roles.Remove(role);
                Data.UserRoles.RemoveWhere(l => l.Role == role);
                Data.OrganizationRoles.RemoveWhere(l => l.Role == role);
                Data.OwnedPermissions.RemoveWhere(p => p.Role == role || p.Owned == role);
            }
            return Task.CompletedTask;
        }

        public Task<int> AddRoleFolderAsync(string folderName, int? parentFolderId) =>
            Task.FromResult(Add(Data.RoleFolders, new Node { Name = folderName, ParentId = parentFolderId }));

        public Task UpdateRoleFolderAsync(int folderId, string folderName, int? parentFolderId)
        {
            var folder = Get(Data.RoleFolders, folderId, "role folder");
            folder.Name = folderName ?? folder.Name;
            folder.ParentId = parentFolderId;
            return Task.CompletedTask;
        }

        public Task DeleteRoleFoldersAsync(List<int> folderIds)
        {
            foreach (var id in folderIds)
            {
                Get(Data.RoleFolders, id, "role folder");
                Data.RoleFolders.Remove(id);
                foreach (var node in Data.Roles.Values.Concat(Data.RoleFolders.Values).Where(n => n.ParentId == id)) node.ParentId = null;
            }
            return Task.CompletedTask;
        }

        /// <summary>Position -1 before, 0 inside, 1 after the drop node; a role holds nothing, so inside a role is beside it.</summary>
        public Task MoveRoleOrFolderAsync(int dragNodeId, bool isDraggedRole, int dropNodeId, bool isDroppedRole, int movePositionType)
        {
            var drag = Get(isDraggedRole ? Data.Roles : Data.RoleFolders, dragNodeId, isDraggedRole ? "role" : "role folder");
            var drop = Get(isDroppedRole ? Data.Roles : Data.RoleFolders, dropNodeId, isDroppedRole ? "role" : "role folder");
            drag.ParentId = NewParent(drop, !isDroppedRole, movePositionType);
            return Task.CompletedTask;
        }

        public Task AddRoleOwnedPermissionsAsync(int roleId, List<int> ownedRoleIds, int type)
        {
            var role = Get(Data.Roles, roleId, "role").Id;
            foreach (var owned in Roles(ownedRoleIds)) Data.OwnedPermissions.Add((role, owned, type));
            return Task.CompletedTask;
        }

        public Task RemoveRoleOwnedPermissionsAsync(int roleId, List<int> ownedRoleIds, int type)
        {
            foreach (var owned in Roles(ownedRoleIds)) Data.OwnedPermissions.Remove((roleId, owned, type));
            return Task.CompletedTask;
        }

        public Task SetRoleOwnedPermissionsAsync(int roleId, List<int> ownedRoleIds, int type)
        {
            Data.OwnedPermissions.RemoveWhere(p => p.Role == roleId && p.Type == type);
            return AddRoleOwnedPermissionsAsync(roleId, ownedRoleIds, type);
        }

        public Task<int> AddOrganizationAsync(string name, int? parentId, int? levelId)
        {
            if (parentId != null) Get(Data.Organizations, parentId.Value, "organization");
            return Task.FromResult(Add(Data.Organizations, new Node { Name = name, ParentId = parentId, LevelId = levelId }));
        }

        public Task UpdateOrganizationAsync(int id, string name, int? parentId, int? levelId)
        {
            var organization = Get(Data.Organizations, id, "organization");
            organization.Name = name ?? organization.Name;
            organization.ParentId = parentId ?? organization.ParentId;
            organization.LevelId = levelId ?? organization.LevelId;
            return Task.CompletedTask;
        }

        public Task DeleteOrganizationsAsync(List<int> ids)
        {
            foreach (var id in Organizations(ids))
            {
                foreach (var child in Data.Organizations.Values.Where(o => o.ParentId == id).Select(o => o.Id).ToList()) DeleteOrganizationsAsync(new List<int> { child });
                Data.Organizations.Remove(id);
                Data.Members.RemoveWhere(l => l.Organization == id);
                Data.Leaders.RemoveWhere(l => l.Organization == id);
                Data.MemberRoles.RemoveWhere(l => l.Organization == id);
                Data.OrganizationRoles.RemoveWhere(l => l.Organization == id);
            }
            return Task.CompletedTask;
        }

        public Task MoveEntireOrganizationAsync(int id, int targetId, int movePositionType)
        {
            Get(Data.Organizations, id, "organization").ParentId = NewParent(Get(Data.Organizations, targetId, "organization"), true, movePositionType);
            return Task.CompletedTask;
        }

        public Task AddUsersToOrganizationsAsync(List<int> organizationIds, List<string> userNames)
        {
            foreach (var user in Users(userNames)) foreach (var id in Organizations(organizationIds)) Data.Members.Add((user.UserName, id));
            return Task.CompletedTask;
        }

        public Task RemoveUsersFromOrganizationsAsync(List<int> organizationIds, List<string> userNames)
        {
            foreach (var user in Users(userNames)) foreach (var id in Organizations(organizationIds)) Data.Members.Remove((user.UserName, id));
            return Task.CompletedTask;
        }

        public Task SetOrganizationsForUsersAsync(List<string> userNames, List<int> organizationIds)
        {
            foreach (var user in Users(userNames)) Data.Members.RemoveWhere(l => l.User == user.UserName);
            return AddUsersToOrganizationsAsync(organizationIds, userNames);
        }

        public Task SetUsersForOrganizationsAsync(List<int> organizationIds, List<string> userNames)
        {
            foreach (var id in Organizations(organizationIds)) Data.Members.RemoveWhere(l => l.Organization == id);
            return AddUsersToOrganizationsAsync(organizationIds, userNames);
        }

        public Task AddOrganizationLeadersAsync(int organizationId, List<string> userNames)
        {
            var id = Get(Data.Organizations, organizationId, "organization").Id;
            foreach (var user in Users(userNames)) Data.Leaders.Add((user.UserName, id));
            return Task.CompletedTask;
        }

        public Task RemoveOrganizationLeadersAsync(int organizationId, List<string> userNames)
        {
            foreach (var user in Users(userNames)) Data.Leaders.Remove((user.UserName, organizationId));
            return Task.CompletedTask;
        }

        public Task SetOrganizationLeadersAsync(int organizationId, List<string> userNames)
        {
            Data.Leaders.RemoveWhere(l => l.Organization == organizationId);
            return AddOrganizationLeadersAsync(organizationId, userNames);
        }

        public Task AddOrganizationMembersRolesAsync(int organizationId, List<string> userNames, List<int> organizationRoleIds)
        {
            var id = Get(Data.Organizations, organizationId, "organization").Id;
            foreach (var user in Users(userNames)) foreach (var role in Roles(organizationRoleIds)) Data.MemberRoles.Add((user.UserName, id, role));
            return Task.CompletedTask;
        }

        public Task RemoveOrganizationMembersRolesAsync(int organizationId, List<string> userNames, List<int> organizationRoleIds)
        {
            foreach (var user in Users(userNames)) foreach (var role in Roles(organizationRoleIds)) Data.MemberRoles.Remove((user.UserName, organizationId, role));
            return Task.CompletedTask;
        }

        public Task SetOrganizationMembersRolesAsync(int organizationId, List<string> userNames, List<int> organizationRoleIds)
        {
            foreach (var user in Users(userNames)) Data.MemberRoles.RemoveWhere(l => l.User == user.UserName && l.Organization == organizationId);
            return AddOrganizationMembersRolesAsync(organizationId, userNames, organizationRoleIds);
        }

        public Task AddOrganizationsToRolesAsync(List<int> roleIds, List<int> organizationIds, bool? isEffectedForSubOrganizations)
        {
            foreach (var role in Roles(roleIds)) foreach (var id in Organizations(organizationIds)) Data.OrganizationRoles.Add((role, id, isEffectedForSubOrganizations ?? false));
            return Task.CompletedTask;
        }

        public Task RemoveOrganizationsFromRolesAsync(List<int> roleIds, List<int> organizationIds)
        {
            foreach (var role in Roles(roleIds)) foreach (var id in Organizations(organizationIds)) Data.OrganizationRoles.RemoveWhere(l => l.Role == role && l.Organization == id);
            return Task.CompletedTask;
        }

        public Task SetOrganizationsForRolesAsync(List<int> roleIds, List<int> organizationIds, bool? isEffectedForSubOrganizations)
        {
            foreach (var role in Roles(roleIds)) Data.OrganizationRoles.RemoveWhere(l => l.Role == role);
            return AddOrganizationsToRolesAsync(roleIds, organizationIds, isEffectedForSubOrganizations);
        }

        public Task SetRolesForOrganizationsAsync(List<int> organizationIds, List<int> roleIds, bool? isEffectedForSubOrganizations)
        {
            foreach (var id in Organizations(organizationIds)) Data.OrganizationRoles.RemoveWhere(l => l.Organization == id);
            return AddOrganizationsToRolesAsync(roleIds, organizationIds, isEffectedForSubOrganizations);
        }

        /// <summary>Mode 0 merges the file's store into this one, 1 puts it in place of this one.</summary>
        public Task<string> ImportFromExcelAsync(string fileName, int mode)
        {
            var imported = JsonConvert.DeserializeObject<Store>(File.ReadAllText(fileName));
            if (mode == 1)
            {
                Data = imported;
                return Task.FromResult($"Imported {imported.Users.Count} users.");
            }
            foreach (var user in imported.Users) Data.Users[user.Key] = user.Value;
            foreach (var node in imported.Roles) Data.Roles[node.Key] = node.Value;
            foreach (var node in imported.RoleFolders) Data.RoleFolders[node.Key] = node.Value;
            foreach (var node in imported.Organizations) Data.Organizations[node.Key] = node.Value;
            Data.UserRoles.UnionWith(imported.UserRoles);
            Data.OwnedPermissions.UnionWith(imported.OwnedPermissions);
            Data.Members.UnionWith(imported.Members);
            Data.Leaders.UnionWith(imported.Leaders);
            Data.MemberRoles.UnionWith(imported.MemberRoles);
            Data.OrganizationRoles.UnionWith(imported.OrganizationRoles);
            Data.NextId = Math.Max(Data.NextId, imported.NextId);
            return Task.FromResult($"Merged {imported.Users.Count} users.");
        }

        public Task ExportToExcelAsync(string filePath)
        {
            File.WriteAllText(filePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
            return Task.CompletedTask;
        }
    }
}
