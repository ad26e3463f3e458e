/*
 * Reply shape from the storage service; SendRequestAsync throws Message whenever Result is false.
 */
namespace OperateFilesCommand
{
    using System.Collections.Generic;

    public class ResultDataBase
    {
        public bool Result { get; set; }

        public string Message { get; set; }

        public Dictionary<string, object> Properties { get; set; }
    }
}
