/*
 * Logs a user in after checks made in a fixed order: a non-blank user name, an existing user, an
 * enabled account, then an optional password check, and only then the login call with the
 * remember-me choice. Blank inputs and password validation failures come back as ExecuteResult
 * values with ErrCode 500. An unknown or disabled user raises an exception instead. The designer
 * hides Password whenever IsCheckPassword is off.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Forguncy.Commands.Design;

namespace UserManagementCommandsV2
{
  public class LoginOperator : ObjectPropertyBase, ICommandOperator
  {
    /// <summary>
    /// 用户名
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    public object UserName { get; set; }

    /// <summary>
    /// 密码
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_Password")]

    public object Password { get; set; }

    /// <summary>
    /// 校验密码
    /// </summary>
    [BoolProperty]
    [System.ComponentModel.DefaultValue(true)]
    [ResourcesDisplayName("UserManagement_IsCheckPassword")]
    public bool IsCheckPassword { get; set; } = true;

    /// <summary>
    /// 记住密码
    /// </summary>
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_IsStayLoginStatus")]
    public object RememberMe { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      var userName = (await dataContext.EvaluateFormulaAsync(UserName))?.ToString();
      // Whitespace-only names count as blank, so a name like "  " returns the error result without
      // querying the store.
      if (string.IsNullOrWhiteSpace(userName))
      {
        return new ExecuteResult
        {
          ErrCode = 500,
          Message = Resource.Login_ErrorMessage_UserNameCannotBeNull
        };
      }
      //获取用户信息
      var user = await dataContext.UserInfos.GetUserInfoAsync(userName);
      // Unlike the blank-name case, a missing user is reported by throwing, not through ErrCode.
      if (user == null)
      {
        throw new Exception(Resource.Login_ErrorMessage);
      }
      if (!user.IsEnabled)
      {
        throw new Exception(Resource.Login_UserNotEnabled);
      }
      // IsCheckPassword is a plain bool but still goes through the resolver. When it resolves
      // false, the Password formula is never evaluated and the flow goes straight to login.
      if (await commandInstance.ResolveBoolParamAsync(nameof(IsCheckPassword), IsCheckPassword, dataContext))
      {
        var password = (await dataContext.EvaluateFormulaAsync(Password))?.ToString();
        if (string.IsNullOrWhiteSpace(password))
        {
          return new ExecuteResult
          {
            ErrCode = 500,
            Message = Resource.Login_ErrorMessage_PasswordCannotBeNull
          };
        }
        //验证用户名密码
        var errorMsg = await dataContext.UserInfos.GetValidateErrorAsync(userName, password);
        // Null and empty messages both make this false, because null?.Length is null and null > 0
        // is false. Only a non-empty message blocks the login.
        if (errorMsg?.Length > 0)
        {
          return new ExecuteResult { ErrCode = 500, Message = errorMsg };
        }
      }
      //登录成功
      var rememberMe = (await commandInstance.ResolveNullableBoolParamAsync(nameof(RememberMe), RememberMe, dataContext)).GetValueOrDefault();
      await dataContext.LoginAsync(userName, rememberMe);
      return new ExecuteResult();
    }

    /// <summary>
    /// Only Password depends on another property here: it is hidden while IsCheckPassword is false,
    /// and every other property stays visible.
    /// </summary>
    public override bool GetDesignerPropertyVisible(string propertyName)
    {
      if(propertyName == nameof(Password) && !IsCheckPassword)
      {
        return false;
      }
      return true;
    }
  }
}
