/*
 * Lets any object, null included, be activated when it implements IActivatable; otherwise
 * ActivateIf does nothing.
 */
namespace RalvaZo.Models.Interface
{
    public interface IActivatable
    {
        void Activate();
    }

    public static class IActivatableExt
    {
        public static void ActivateIf(this object obj)
        {
            if (obj is IActivatable activatable) activatable.Activate();
        }
    }
}
