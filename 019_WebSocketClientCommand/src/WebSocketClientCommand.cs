/*
 * Defines a Forguncy command that stores a WebSocket URL, an optional sub-protocol formula, a
 * nested list of commands and the name of a variable for its result. The host reads the nested
 * commands through EnumSubCommands and learns the result variable from GetGenerateParams. The
 * designer hides the nested list from the property grid. Display names are looked up in the
 * plugin's resources by key.
 */
namespace WebSocketClientCommand
{
    using System.Collections.Generic;
    


    [GrapeCity.Forguncy.Plugin.Icon("pack://application:,,,/WebSocketClientCommand;component/Resources/Icon.png")]
    public class WebSocketClientCommand : GrapeCity.Forguncy.Commands.Command,
        GrapeCity.Forguncy.Commands.ISubListCommand, GrapeCity.Forguncy.Commands.IContainSubCommands,
        GrapeCity.Forguncy.Commands.IServerCommandParamGenerator
    {
        /// <summary>
        /// Backing field for CommandList, which creates it on first read.
        /// </summary>
        private List<GrapeCity.Forguncy.Commands.Command> _commandList;

        public string URL { get; set; }

        /// <summary>
        /// 子协议
        /// </summary>
        [GrapeCity.Forguncy.Plugin.FormulaProperty(CanSelectResource = false)]
        [SRDisplayName("Sec_WebSocket_Protocol")]
        public object Protocol { get; set; }

        public List<GrapeCity.Forguncy.Commands.Command> CommandList
        {
            get
            {
                // The setter can store null, so each read replaces null with an empty list and
                // callers never get null.
                if (this._commandList == null)
                {
                    this._commandList = new List<GrapeCity.Forguncy.Commands.Command>();
                }
                return this._commandList;
            }
            set { this._commandList = value; }
        }

        [SRDisplayName("SaveResultToVariable")]
        public string SaveDataToParameter { get; set; } = "Result";

        public IEnumerable<List<GrapeCity.Forguncy.Commands.Command>> EnumSubCommands()
        {
            // An empty list yields nothing, so the host sees no sub-command list at all rather
            // than an empty one.
            if (this.CommandList.Count > 0)
            {
                yield return this.CommandList;
            }
        }

        public override bool GetDesignerPropertyVisible(string propertyName, GrapeCity.Forguncy.Commands.CommandScope commandScope)
        {
            if (propertyName == "CommandList")
            {
                return false;
            }
            return base.GetDesignerPropertyVisible(propertyName, commandScope);
        }

        public IEnumerable<GrapeCity.Forguncy.Commands.GenerateParam> GetGenerateParams()
        {
            // Declares one variable named by SaveDataToParameter ("Result" unless changed), with
            // the scope given as a raw numeric value cast to CommandScope.
            yield return new GrapeCity.Forguncy.Commands.GenerateNormalParam()
            {
                ParamScope = (GrapeCity.Forguncy.Commands.CommandScope)807,
                ParamName = this.SaveDataToParameter
            };
        }

        public override string ToString()
        {
            return Properties.Resource.WebSocketClientCommand_CommandName;
        }
    }

    class SRDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public SRDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        /// <summary>
        /// The constructor argument is used as a resource key, and ResourceManager.GetString
        /// returns null for a missing key.
        /// </summary>
        public override string DisplayName => Properties.Resource.ResourceManager.GetString(base.DisplayName);
    }
}
