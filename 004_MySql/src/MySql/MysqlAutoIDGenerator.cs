/*
 * Holds the IAutoIDGeneratorContext given to its constructor in a private property and exposes a
 * parameterless InitAutoIDGenerator method.
 */
using GrapeCity.Forguncy.DataBaseApi.Context;
using ForguncyCoreUtilities;

namespace MySql
{
    public class MysqlAutoIDGenerator
    {
        private IAutoIDGeneratorContext _context { get; set; }
        public MysqlAutoIDGenerator(IAutoIDGeneratorContext context)
        {
            _context = context;
        }

        public void InitAutoIDGenerator()
        {

        }
    }
}
