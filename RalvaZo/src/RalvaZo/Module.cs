/*
 * Returns the assembly that contains the Module type whenever it is read.
 */
using System.Reflection;

namespace RalvaZo
{
    public class Module
    {
        public static Assembly Assembly
        {
            get
            {
                return typeof(Module).Assembly;
            }
        }
    }
}
