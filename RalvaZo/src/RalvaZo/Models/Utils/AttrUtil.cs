/*
 * Finds the field named by attr.ToString() on attr's type and returns its own Description
 * attributes.
 */
namespace RalvaZo.Models.Utils
{
    public class AttrUtil
    {
        public static System.ComponentModel.DescriptionAttribute[] GetDesc<T>(T attr)
        {
            return (System.ComponentModel.DescriptionAttribute[])attr.GetType().GetField(attr.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
        }
    }
}
