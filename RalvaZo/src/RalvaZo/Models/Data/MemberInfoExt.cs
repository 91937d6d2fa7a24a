using System;
using System.Linq;
using System.Reflection;

namespace RalvaZo.Models.Extensions
{
    public static class MemberInfoExt
    {
        /// <summary>
        /// The attributes of type <typeparamref name="T"/> declared on the member itself.
        /// </summary>
        public static T[] GetMemberCustomAttributes<T>(this MemberInfo mi) where T : Attribute => mi.GetCustomAttributes(typeof(T), false).Cast<T>().ToArray();
    }
}
