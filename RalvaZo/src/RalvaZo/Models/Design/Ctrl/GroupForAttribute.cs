using System;

namespace RalvaZo.Models.Design.Ctrl
{
    /// <summary>
    /// Puts a ViewPropId member into a named group, e.g. "ButtonBack".
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class GroupForAttribute : Attribute
    {
        public string Group { get; }
        public GroupForAttribute(string group) => Group = group;
    }
}
