namespace UserManagementCommandsV2;
using System.Reflection;

/// <summary>
///  一个强类型的资源类，用于查找本地化的字符串等。
/// </summary>
// 此类是由 StronglyTypedResourceBuilder
// 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
// 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
// (以 /str 作为命令选项)，或重新生成 VS 项目。
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
public class Resource {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resource() {
    }
    
    /// <summary>
    ///  返回此类使用的缓存的 ResourceManager 实例。
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("UserManagementCommandsV2.Resource", typeof(Resource).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    /// <summary>
    ///  使用此强类型资源类，为所有资源查找
    ///  重写当前线程的 CurrentUICulture 属性。
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }
    
    /// <summary>
    /// 查找类似 获取管理后台路径 的本地化字符串。
    /// </summary>
    public static string GetAdminPortalUrl_Category {
        get {
            return ResourceManager.GetString("GetAdminPortalUrl_Category", resourceCulture);
        }
    }

    /// <summary>
    /// 查找类似 保存到 的本地化字符串。
    /// </summary>
    public static string GetAdminPortalUrl_SaveUrlTo {
        get {
            return ResourceManager.GetString("GetAdminPortalUrl_SaveUrlTo", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 管理后台：引导数据导入导出 的本地化字符串。
    /// </summary>
    public static string ImportExportManagement_Category {
        get {
            return ResourceManager.GetString("ImportExportManagement_Category", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 操作类型 的本地化字符串。
    /// </summary>
    public static string ImportExportManagement_OperationType {
        get {
            return ResourceManager.GetString("ImportExportManagement_OperationType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 导入Excel文件数据到后台|导出后台数据到Excel文件|重置用户和组织架构数据 的本地化字符串。
    /// </summary>
    public static string ImportExportManagement_OperationTypes {
        get {
            return ResourceManager.GetString("ImportExportManagement_OperationTypes", resourceCulture);
        }
    }

    /// <summary>
    ///  查找类似 管理后台：引导数据导入 的本地化字符串。
    /// </summary>
    public static string ImportFromExcelCommand_Category {
        get {
            return ResourceManager.GetString("ImportFromExcelCommand_Category", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 文件名 的本地化字符串。
    /// </summary>
    public static string ImportFromExcelCommand_FileName {
        get {
            return ResourceManager.GetString("ImportFromExcelCommand_FileName", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 文件路径 的本地化字符串。
    /// </summary>
    public static string ImportFromExcelCommand_FilePath {
        get {
            return ResourceManager.GetString("ImportFromExcelCommand_FilePath", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 此Excel文件就位于项目虚拟目录中 的本地化字符串。
    /// </summary>
    public static string ImportFromExcelCommand_FilePath_Description {
        get {
            return ResourceManager.GetString("ImportFromExcelCommand_FilePath_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 导入模式 的本地化字符串。
    /// </summary>
    public static string ImportFromExcelCommand_Mode {
        get {
            return ResourceManager.GetString("ImportFromExcelCommand_Mode", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 追加模式|覆盖模式 的本地化字符串。
    /// </summary>
    public static string ImportFromExcelCommand_Modes {
        get {
            return ResourceManager.GetString("ImportFromExcelCommand_Modes", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 登录错误：{0} 的本地化字符串。
    /// </summary>
    public static string Login_ErrorMessage {
        get {
            return ResourceManager.GetString("Login_ErrorMessage", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 密码不能为空 的本地化字符串。
    /// </summary>
    public static string Login_ErrorMessage_PasswordCannotBeNull {
        get {
            return ResourceManager.GetString("Login_ErrorMessage_PasswordCannotBeNull", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 用户名不能为空 的本地化字符串。
    /// </summary>
    public static string Login_ErrorMessage_UserNameCannotBeNull {
        get {
            return ResourceManager.GetString("Login_ErrorMessage_UserNameCannotBeNull", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 {0} 此用户已被禁用 的本地化字符串。
    /// </summary>
    public static string Login_UserNotEnabled {
        get {
            return ResourceManager.GetString("Login_UserNotEnabled", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 {0} 用户不存在 的本地化字符串。
    /// </summary>
    public static string Login_UserNotExists {
        get {
            return ResourceManager.GetString("Login_UserNotExists", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 不限定组织架构层级的，为角色授权组织机构 的本地化字符串。
    /// </summary>
    public static string Operator_Description_AddOrganizationsToRoles {
        get {
            return ResourceManager.GetString("Operator_Description_AddOrganizationsToRoles", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 限定在该组织架构层级类，为角色授权组织机构 的本地化字符串。
    /// </summary>
    public static string Operator_Description_AddOrganizationsToRolesOnOrganization {
        get {
            return ResourceManager.GetString("Operator_Description_AddOrganizationsToRolesOnOrganization", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 给角色授予新的资源分类权限 的本地化字符串。
    /// </summary>
    public static string Operator_Description_AddRoleOwnedPermissions {
        get {
            return ResourceManager.GetString("Operator_Description_AddRoleOwnedPermissions", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 不限定角色，给组织机构添加授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_AddUsersToOrganizations {
        get {
            return ResourceManager.GetString("Operator_Description_AddUsersToOrganizations", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 限定在该角色中，为组织机构添加授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_AddUsersToRoles {
        get {
            return ResourceManager.GetString("Operator_Description_AddUsersToRoles", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 返回用户被授予的角色ID列表 的本地化字符串。
    /// </summary>
    public static string Operator_Description_GetUserOwnedRoles {
        get {
            return ResourceManager.GetString("Operator_Description_GetUserOwnedRoles", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色或角色分组的移动 的本地化字符串。
    /// </summary>
    public static string Operator_Description_MoveRoleOrFolder {
        get {
            return ResourceManager.GetString("Operator_Description_MoveRoleOrFolder", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 不限定角色，移除组织机构授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_RemoveOrganizationsFromRoles {
        get {
            return ResourceManager.GetString("Operator_Description_RemoveOrganizationsFromRoles", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 限定在该角色中，为组织机构移除授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_RemoveOrganizationsFromRolesOnRole {
        get {
            return ResourceManager.GetString("Operator_Description_RemoveOrganizationsFromRolesOnRole", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 给角色移除资源分类权限 的本地化字符串。
    /// </summary>
    public static string Operator_Description_RemoveRoleOwnedPermissions {
        get {
            return ResourceManager.GetString("Operator_Description_RemoveRoleOwnedPermissions", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 不限定角色，移除用户授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_RemoveUsersFromOrganizations {
        get {
            return ResourceManager.GetString("Operator_Description_RemoveUsersFromOrganizations", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 限定在该角色中，为用户移除授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_RemoveUsersFromRoles {
        get {
            return ResourceManager.GetString("Operator_Description_RemoveUsersFromRoles", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 设置所给用户为其对应组织架构的主管 的本地化字符串。
    /// </summary>
    public static string Operator_Description_SetOrganizationLeaders {
        get {
            return ResourceManager.GetString("Operator_Description_SetOrganizationLeaders", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 设置组织机构下用户的所属角色 的本地化字符串。
    /// </summary>
    public static string Operator_Description_SetOrganizationMembersRoles {
        get {
            return ResourceManager.GetString("Operator_Description_SetOrganizationMembersRoles", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 不限定组织架构层级，设置角色的组织授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_SetOrganizationsForRoles {
        get {
            return ResourceManager.GetString("Operator_Description_SetOrganizationsForRoles", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 设置用户的组织授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_SetOrganizationsForUsers {
        get {
            return ResourceManager.GetString("Operator_Description_SetOrganizationsForUsers", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 给角色设置资源分类权限 的本地化字符串。
    /// </summary>
    public static string Operator_Description_SetRoleOwnedPermissions {
        get {
            return ResourceManager.GetString("Operator_Description_SetRoleOwnedPermissions", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 设置组织架构的角色授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_SetRolesForOrganizations {
        get {
            return ResourceManager.GetString("Operator_Description_SetRolesForOrganizations", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 设置用户的角色授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_SetRolesForUsers {
        get {
            return ResourceManager.GetString("Operator_Description_SetRolesForUsers", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 不限定角色，设置组织机构的用户授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_SetUsersForOrganizations {
        get {
            return ResourceManager.GetString("Operator_Description_SetUsersForOrganizations", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 限定在角色中，设置角色的用户授权 的本地化字符串。
    /// </summary>
    public static string Operator_Description_SetUsersForRoles {
        get {
            return ResourceManager.GetString("Operator_Description_SetUsersForRoles", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 组织与员工管理 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_Category {
        get {
            return ResourceManager.GetString("OrganizationManagement_Category", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 是否为主管 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_IsLeader {
        get {
            return ResourceManager.GetString("OrganizationManagement_IsLeader", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 组织机构层级 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_LevelId {
        get {
            return ResourceManager.GetString("OrganizationManagement_LevelId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 移动类型 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_MovePositionType {
        get {
            return ResourceManager.GetString("OrganizationManagement_MovePositionType", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 移动节点和目标节点之间的关系。 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_MovePositionTypeDescription {
        get {
            return ResourceManager.GetString("OrganizationManagement_MovePositionTypeDescription", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 移动到之前|移动到之后|移动为子节点 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_MovePositionTypes {
        get {
            return ResourceManager.GetString("OrganizationManagement_MovePositionTypes", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 操作类型 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_OperationType {
        get {
            return ResourceManager.GetString("OrganizationManagement_OperationType", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 查询组织机构|新增新的组织机构|编辑现有组织机构|移动组织机构|删除组织机构|新增用户到组织机构|将用户从组织机构中移除|编辑组织机构下用户的信息|转移用户在组织机构中的位置 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_OperationTypes {
        get {
            return ResourceManager.GetString("OrganizationManagement_OperationTypes", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 组织机构ID 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_OrgNodeId {
        get {
            return ResourceManager.GetString("OrganizationManagement_OrgNodeId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 组织结构名 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_OrgNodeName {
        get {
            return ResourceManager.GetString("OrganizationManagement_OrgNodeName", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 父组织机构ID 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_ParentOrgNodeId {
        get {
            return ResourceManager.GetString("OrganizationManagement_ParentOrgNodeId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色ID列表 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_RoleIds {
        get {
            return ResourceManager.GetString("OrganizationManagement_RoleIds", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 目标组织机构ID 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_TargetOrgNodeId {
        get {
            return ResourceManager.GetString("OrganizationManagement_TargetOrgNodeId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 用户名 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_UserName {
        get {
            return ResourceManager.GetString("OrganizationManagement_UserName", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 用户名列表 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_UserNames {
        get {
            return ResourceManager.GetString("OrganizationManagement_UserNames", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色名列表 的本地化字符串。
    /// </summary>
    public static string OrganizationManagement_UserRoleNames {
        get {
            return ResourceManager.GetString("OrganizationManagement_UserRoleNames", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 参数 {0} 不允许为空。 的本地化字符串。
    /// </summary>
    public static string Parameter_ValueNotNullOrEmpty {
        get {
            return ResourceManager.GetString("Parameter_ValueNotNullOrEmpty", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 参数 {0} 的值不在允许范围：{1} 的本地化字符串。
    /// </summary>
    public static string Parameter_ValueNotValid {
        get {
            return ResourceManager.GetString("Parameter_ValueNotValid", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 管理后台：角色相关 的本地化字符串。
    /// </summary>
    public static string RoleManagement_Category {
        get {
            return ResourceManager.GetString("RoleManagement_Category", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 描述 的本地化字符串。
    /// </summary>
    public static string RoleManagement_Description {
        get {
            return ResourceManager.GetString("RoleManagement_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 被拖动的角色ID 的本地化字符串。
    /// </summary>
    public static string RoleManagement_DragNodeId {
        get {
            return ResourceManager.GetString("RoleManagement_DragNodeId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 落入角色ID 的本地化字符串。
    /// </summary>
    public static string RoleManagement_DropNodeId {
        get {
            return ResourceManager.GetString("RoleManagement_DropNodeId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色分组ID 的本地化字符串。
    /// </summary>
    public static string RoleManagement_FolderId {
        get {
            return ResourceManager.GetString("RoleManagement_FolderId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色分组名称 的本地化字符串。
    /// </summary>
    public static string RoleManagement_FolderName {
        get {
            return ResourceManager.GetString("RoleManagement_FolderName", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 继承类型 的本地化字符串。
    /// </summary>
    public static string RoleManagement_InheritedType {
        get {
            return ResourceManager.GetString("RoleManagement_InheritedType", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 决定角色之间的关系，以及移动时的行为规则。 的本地化字符串。
    /// </summary>
    public static string RoleManagement_InheritedTypeDescription {
        get {
            return ResourceManager.GetString("RoleManagement_InheritedTypeDescription", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 向上继承|向下继承|平级移动 的本地化字符串。
    /// </summary>
    public static string RoleManagement_InheritedTypes {
        get {
            return ResourceManager.GetString("RoleManagement_InheritedTypes", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 是否被拖动的角色 的本地化字符串。
    /// </summary>
    public static string RoleManagement_IsDraggedRole {
        get {
            return ResourceManager.GetString("RoleManagement_IsDraggedRole", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 是否是落入的角色 的本地化字符串。
    /// </summary>
    public static string RoleManagement_IsDroppedRole {
        get {
            return ResourceManager.GetString("RoleManagement_IsDroppedRole", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 是否影响子角色 的本地化字符串。
    /// </summary>
    public static string RoleManagement_IsEffectedForSubordinates {
        get {
            return ResourceManager.GetString("RoleManagement_IsEffectedForSubordinates", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 是否影响子组织机构 的本地化字符串。
    /// </summary>
    public static string RoleManagement_IsEffectedForSubOrgNodes {
        get {
            return ResourceManager.GetString("RoleManagement_IsEffectedForSubOrgNodes", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 操作类型 的本地化字符串。
    /// </summary>
    public static string RoleManagement_OperationType {
        get {
            return ResourceManager.GetString("RoleManagement_OperationType", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 生成角色响应树|新增角色|编辑角色|删除角色|新增角色分组|编辑角色分组|删除角色分组|移动角色或角色分组|给角色授予新的资源分类权限|给角色移除资源分类权限|给角色设置资源分类权限|给角色授予组织架构权限|给角色移除组织架构权限|给角色设置组织机构授权|角色到用户批量赋予角色权限|角色到用户批量移除角色权限|角色到用户批量设置角色权限|角色到组织机构批量赋予角色权限|角色到组织机构批量移除角色权限|角色到组织机构批量设置角色权限 的本地化字符串。
    /// </summary>
    public static string RoleManagement_OperationTypes {
        get {
            return ResourceManager.GetString("RoleManagement_OperationTypes", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 组织机构ID列表，多项以“|”分割 的本地化字符串。
    /// </summary>
    public static string RoleManagement_OrgNodeIds {
        get {
            return ResourceManager.GetString("RoleManagement_OrgNodeIds", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 受到该角色授权的角色ID列表 的本地化字符串。
    /// </summary>
    public static string RoleManagement_OwnedRoleIds {
        get {
            return ResourceManager.GetString("RoleManagement_OwnedRoleIds", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 父级角色分组ID 的本地化字符串。
    /// </summary>
    public static string RoleManagement_ParentFolderId {
        get {
            return ResourceManager.GetString("RoleManagement_ParentFolderId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色ID 的本地化字符串。
    /// </summary>
    public static string RoleManagement_RoleId {
        get {
            return ResourceManager.GetString("RoleManagement_RoleId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色名称 的本地化字符串。
    /// </summary>
    public static string RoleManagement_RoleName {
        get {
            return ResourceManager.GetString("RoleManagement_RoleName", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色名列表 的本地化字符串。
    /// </summary>
    public static string RoleManagement_RoleNames {
        get {
            return ResourceManager.GetString("RoleManagement_RoleNames", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 用户名称 的本地化字符串。
    /// </summary>
    public static string RoleManagement_UserName {
        get {
            return ResourceManager.GetString("RoleManagement_UserName", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 管理后台：用户相关 的本地化字符串。
    /// </summary>
    public static string UserManagement_Category {
        get {
            return ResourceManager.GetString("UserManagement_Category", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 用逗号分隔 的本地化字符串。
    /// </summary>
    public static string UserManagement_CollectionParam_Description {
        get {
            return ResourceManager.GetString("UserManagement_CollectionParam_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 确定密码 的本地化字符串。
    /// </summary>
    public static string UserManagement_ConfirmPassword {
        get {
            return ResourceManager.GetString("UserManagement_ConfirmPassword", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 邮箱 的本地化字符串。
    /// </summary>
    public static string UserManagement_Email {
        get {
            return ResourceManager.GetString("UserManagement_Email", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 扩展属性 的本地化字符串。
    /// </summary>
    public static string UserManagement_ExtendedProperties {
        get {
            return ResourceManager.GetString("UserManagement_ExtendedProperties", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 {0}中存在重复项 {1} 的本地化字符串。
    /// </summary>
    public static string UserManagement_ExtendedProperties_Error {
        get {
            return ResourceManager.GetString("UserManagement_ExtendedProperties_Error", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 扩展属性名称 的本地化字符串。
    /// </summary>
    public static string UserManagement_ExtendedProperties_Name {
        get {
            return ResourceManager.GetString("UserManagement_ExtendedProperties_Name", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 扩展属性值 的本地化字符串。
    /// </summary>
    public static string UserManagement_ExtendedProperties_Value {
        get {
            return ResourceManager.GetString("UserManagement_ExtendedProperties_Value", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 全名 的本地化字符串。
    /// </summary>
    public static string UserManagement_FullName {
        get {
            return ResourceManager.GetString("UserManagement_FullName", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 是否检查密码强度 的本地化字符串。
    /// </summary>
    public static string UserManagement_IsCheckPassword {
        get {
            return ResourceManager.GetString("UserManagement_IsCheckPassword", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 是否保持登录状态 的本地化字符串。
    /// </summary>
    public static string UserManagement_IsStayLoginStatus {
        get {
            return ResourceManager.GetString("UserManagement_IsStayLoginStatus", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 有效 的本地化字符串。
    /// </summary>
    public static string UserManagement_IsValid {
        get {
            return ResourceManager.GetString("UserManagement_IsValid", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 操作类型 的本地化字符串。
    /// </summary>
    public static string UserManagement_OperationType {
        get {
            return ResourceManager.GetString("UserManagement_OperationType", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 批量赋予或移除角色的授权|批量赋予或移除组织机构的授权 的本地化字符串。
    /// </summary>
    public static string UserManagement_OperationTypes {
        get {
            return ResourceManager.GetString("UserManagement_OperationTypes", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 组织架构ID列表 的本地化字符串。
    /// </summary>
    public static string UserManagement_OrgNodeIds {
        get {
            return ResourceManager.GetString("UserManagement_OrgNodeIds", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 密码 的本地化字符串。
    /// </summary>
    public static string UserManagement_Password {
        get {
            return ResourceManager.GetString("UserManagement_Password", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色ID列表 的本地化字符串。
    /// </summary>
    public static string UserManagement_RoleIds {
        get {
            return ResourceManager.GetString("UserManagement_RoleIds", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 角色名列表 的本地化字符串。
    /// </summary>
    public static string UserManagement_RoleNames {
        get {
            return ResourceManager.GetString("UserManagement_RoleNames", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 用户名 的本地化字符串。
    /// </summary>
    public static string UserManagement_UserName {
        get {
            return ResourceManager.GetString("UserManagement_UserName", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 当前登录用户的所属角色列表，以逗号分隔 的本地化字符串。
    /// </summary>
    public static string UserManagementCommand_OwnedRoles_Description {
        get {
            return ResourceManager.GetString("UserManagementCommand_OwnedRoles_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 返回消息 的本地化字符串。
    /// </summary>
    public static string UserManagementCommand_ReturnMessage {
        get {
            return ResourceManager.GetString("UserManagementCommand_ReturnMessage", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 可通过AS_GetLastMessage自定义系统返回消息 的本地化字符串。
    /// </summary>
    public static string UserManagementCommand_ReturnMessage_Description {
        get {
            return ResourceManager.GetString("UserManagementCommand_ReturnMessage_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 返回新创建实体的Id属性 的本地化字符串。
    /// </summary>
    public static string UserManagementCommand_ReturnNewId {
        get {
            return ResourceManager.GetString("UserManagementCommand_ReturnNewId", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 返回新创建的实体的Id属性 的本地化字符串。
    /// </summary>
    public static string UserManagementCommand_ReturnNewId_Description {
        get {
            return ResourceManager.GetString("UserManagementCommand_ReturnNewId_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 返回所属角色 的本地化字符串。
    /// </summary>
    public static string UserManagementCommand_ReturnOwnedRoles {
        get {
            return ResourceManager.GetString("UserManagementCommand_ReturnOwnedRoles", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 返回成功 的本地化字符串。
    /// </summary>
    public static string UserManagementCommand_ReturnSuccess {
        get {
            return ResourceManager.GetString("UserManagementCommand_ReturnSuccess", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 成功时返回成功true，失败时返回失败false 的本地化字符串。
    /// </summary>
    public static string UserManagementCommand_ReturnSuccess_Description {
        get {
            return ResourceManager.GetString("UserManagementCommand_ReturnSuccess_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///  查找类似 程序员使用的AuthenticationService命令 的本地化字符串。
    /// </summary>
    public static string UserManagementCommand_Title {
        get {
            return ResourceManager.GetString("UserManagementCommand_Title", resourceCulture);
        }
    }
}
