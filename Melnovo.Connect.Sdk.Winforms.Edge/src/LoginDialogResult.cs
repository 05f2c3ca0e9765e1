namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System;
    using Melnovo.Connect.Sdk.Authentication;

    /// <summary>
    /// Login dialog result.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    internal sealed class LoginDialogResult : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialogResult"/> class.
        /// </summary>
        public LoginDialogResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialogResult"/> class.
        /// </summary>
        /// <param name="token">The token.</param>
        public LoginDialogResult(ConnectionToken token)
        {
            this.Token = token;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialogResult"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        public LoginDialogResult(Exception error)
        {
            // A result made from an exception counts as an error, even if a token is set later.
            this.Error = error;
        }

        /// <summary>
        /// When set and <see cref="IsError"/> is <c>true</c>, contains the login error.
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// Whether the result is an error. If so, <see cref="Error"/> contains the login error.
        /// </summary>
        public bool IsError => this.Error != null;

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>
        /// The token.
        /// </value>
        public ConnectionToken Token { get; set; }
    }
}
