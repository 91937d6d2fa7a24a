/*
 * Lets any object, null included, be deactivated when it implements IDeactivatable; otherwise
 * DeactivateIf does nothing.
 */
namespace RalvaZo.Models.Interface
{
    public interface IDeactivatable
    {
        void Deactivate();
    }

    public static class IDeactivatableExt
    {
        public static void DeactivateIf(this object obj)
        {
            if (obj is IDeactivatable deactivatable) deactivatable.Deactivate();
        }
    }
}
