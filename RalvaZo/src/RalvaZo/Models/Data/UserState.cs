using RalvaZo.Models.Platform;

namespace RalvaZo.Models.Data
{
    /// <summary>
    /// Client (%MI), year (%WJ) and module of the current session, read once when created; empty
    /// where the session has none.
    /// </summary>
    public class UserState
    {
        public string Client { get; } = string.Empty;
        public string Year { get; } = string.Empty;
        public string Uci { get; } = string.Empty;

        public UserState()
        {
            var du = AApp.Current?.Du;
            if (null == du || !du.HasAuthentication) return;
            Uci = du.Module.Value.Uci;
            var a = du.Execute("W $G(%MI),$C(127),$G(%WJ)").Split('\u007F');
            Client = a[0];
            Year = a.Length > 1 ? a[1] : string.Empty;
        }
    }
}
