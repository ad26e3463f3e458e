using GrapeCity.Forguncy.Commands;
using PostDataToWebApi.Controls;

namespace PostDataToWebApi
{
    public class PostDataCommandDesigner : CommandDesigner<PostDataCommand>
    {
        public override ICommandEditor GetCommandEditor(IBuilderCommandContext context)
        {
            return new PostDataEditor(context, Command);
        }
    }
}
