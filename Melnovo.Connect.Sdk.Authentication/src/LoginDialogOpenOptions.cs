using IdentityModel.Client;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// Represents the options to the open custom login dialog
    /// </summary>
    public class LoginDialogOpenOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialogOpenOptions"/> class.
        /// </summary>
        public LoginDialogOpenOptions()
        {
            // All flags default to false and no discovery document is set until the caller
            // supplies one.
            Prompt = false;
            PromptContext= false;
            Disco = null;
        }

        /// <summary>
        /// The discovery document
        /// </summary>
        public DiscoveryDocumentResponse Disco { get; set; }

        /// <summary>
        /// Whether to show the login prompt
        /// </summary>
        public bool Prompt { get; set; }

        /// <summary>
        /// Whether to prompt for the context
        /// </summary>
        public bool PromptContext { get; set; }

        /// <summary>
        /// The hinted context solution
        /// </summary>
        public string SolutionHint { get; set; }

        /// <summary>
        /// The hinted account
        /// </summary>
        public string AccountHint { get; set; }

        /// <summary>
        /// Force token and login hints
        /// </summary>
        public bool ForceHints { get; set; }
    }
}
