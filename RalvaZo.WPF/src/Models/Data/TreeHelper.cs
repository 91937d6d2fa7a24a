using System.Collections.Generic;

namespace RalvaZo.WPF.Models.Data
{
    /// <summary>
    /// One node of a tree of T: derived classes tell how to reach its parent and children.
    /// </summary>
    public abstract class TreeHelper<T>
    {
        protected T DependencyObject { get; }

        public abstract IEnumerable<T> Children { get; }

        public abstract T Parent { get; }

        protected TreeHelper(T d)
        {
            DependencyObject = d;
        }
    }
}
