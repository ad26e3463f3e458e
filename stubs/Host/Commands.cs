// Stand-in for the host's SDK: command base types, scopes, designers and server-side interfaces,
// written from what the plug-ins call. Plain bodies; the host's own logic is not here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Plugin;

namespace GrapeCity.Forguncy.Commands
{
    [Flags]
    public enum CommandScope
    {
        ClientEvent = 1,
        ServerCommand = 2,
        ScheduledTask = 4,
        Trigger = 8,
        MobileClientEvent = 16,
        ModalPageEvent = 32,
        ServerEvent = 64,
        ServerSideTab = 128,
        Workflow = 256,
        WorkflowShape = 512,
        EventBlock = 1024,
        All = 2047,
        ClientCommand = ClientEvent | MobileClientEvent | ModalPageEvent,
        Server = ServerCommand | ScheduledTask | Trigger | ServerEvent | ServerSideTab,
        Quote = 2048,
        Page = 4096,
        ListView = 8192,
        ListItem = 16384,
        DetailView = 32768,
        Worksheet = 65536,
        App = 131072,
        Web = 262144,
        BackUp = 524288,
    }

    public abstract class Command
    {
        public virtual CommandScope GetCommandScope() => CommandScope.All;

        public virtual bool GetDesignerPropertyVisible(string propertyName, CommandScope commandScope) => true;

        /// <summary>A string from the plug-in's own resources; the key itself where none has it.</summary>
        public virtual string GetPluginResource(string fileName)
        {
            var assembly = GetType().Assembly;
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".resources")))
            {
                var text = new System.Resources.ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly).GetString(fileName);
                if (text != null) return text;
            }
            return fileName;
        }
    }

    public class ExecuteResult
    {
        public int ErrCode { get; set; }
        public string Message { get; set; }
        public bool AllowWriteResultToResponse { get; set; } = true;
        public string Log { get; set; }
    }

    public interface ICommandExecutableInServerSideAsync
    {
        Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext);
    }

    public abstract class GenerateParam
    {
        public string ParamName { get; set; }
        public CommandScope ParamScope { get; set; }
        public string Description { get; set; }
    }

    public class GenerateNormalParam : GenerateParam { }

    public class GenerateObjectParam : GenerateParam
    {
        public List<string> SubProperties { get; set; }
    }

    public class GenerateListParam : GenerateParam
    {
        public List<string> ItemProperties { get; set; }
    }

    public interface IServerCommandParamGenerator
    {
        IEnumerable<GenerateParam> GetGenerateParams();
    }

    public interface ISubListCommand { }

    public interface IContainSubCommands
    {
        IEnumerable<List<Command>> EnumSubCommands();
    }

    public interface ICommandEditor
    {
        Command Command { get; set; }
        bool Validate();
    }

    public interface ICommandEditorAsync : ICommandEditor
    {
        Task FlushAsync();
    }

    /// <summary>An editor that scrolls itself, so the host adds no scroll bar.</summary>
    public interface ICommandEditorHasScrollBar { }

    public interface ICommandScopeCommandEditor
    {
        CommandScope CommandScope { get; set; }
    }

    public interface ICommandChecker
    {
        IEnumerable<ForguncyErrorInfo> CheckCommandErrors(IBuilderCommandContext context);
    }

    public abstract class CommandDesigner
    {
        public Command Command { get; set; }

        public virtual EditorSetting GetEditorSetting(PropertyDescriptor property, IBuilderCommandContext builderContext) => null;

        public virtual ICommandEditor GetCommandEditor(IBuilderCommandContext context) => GetCommandEditor();

        public virtual ICommandEditor GetCommandEditor() => null;

        public virtual IEnumerable<string> GetSearchTags() { yield break; }

        public virtual void OnPropertyEditorChanged(string propertyName, object propertyValue, Dictionary<string, IEditorSettingsDataContext> properties) { }
    }

    public abstract class CommandDesigner<T> : CommandDesigner where T : Command
    {
        public new T Command { get => (T)base.Command; set => base.Command = value; }
    }

    public enum CodeEditorLanguage
    {
        Json,
        JavaScript,
        Css,
        Html,
        Sql,
    }

    public interface ICodeEditorControl
    {
        Task SetValueAsync(string value);
        Task<string> ToSourceValueAsync();
        Task<string> GetValueAsync();
    }

    public interface IBuilderCommandContext : IBuilderContext
    {
    }
}
