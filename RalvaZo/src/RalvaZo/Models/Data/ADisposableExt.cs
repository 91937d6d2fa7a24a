/*
 * Throws the MsgCode.IsDisposed exception, naming the runtime type, for a disposed ADisposable; a
 * null reference passes without throwing.
 */
namespace RalvaZo.Models.Data
{
    public static class ADisposableExt
    {
        public static void ThrowIfDisposed(this ADisposable disposable)
        {
            if (disposable?.IsDisposed ?? false)
            {
                throw MsgCode.IsDisposed.TryGetException(disposable.GetType().Name);
            }
        }
    }
}
