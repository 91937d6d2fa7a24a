namespace RalvaZo.Models.ExternalServices.Auth.OAuth.Models
{
    /// <summary>
    /// Credentials posted as form fields to the token endpoint. Username and password may be left
    /// empty for a client-only grant.
    /// </summary>
    public class AuthModel
    {
        /// <summary>
        /// The grant type.
        /// </summary>
        public string Grant_Type { get; set; }
        /// <summary>
        /// The user name of the authenticating user.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// The password of the authenticating user.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// The clientId of the registered client application.
        /// </summary>
        public string ClientId { get; set; }
        /// <summary>
        /// The client secret of the registered client application.
        /// </summary>
        public string ClientSecret { get; set; }
    }
}
