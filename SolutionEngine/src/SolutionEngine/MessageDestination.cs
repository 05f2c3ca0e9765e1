/*
 * Pairs a message string with an optional IAnalyzeStatus destination; both are fixed at
 * construction, and ToString yields only the text.
 */
using Ixvoto.Utilities.Errors;

namespace SolutionEngine.SolutionEngine
{    
    public class MessageDestination
    {
        private readonly string message;

        private readonly IAnalyzeStatus? destination;

        public MessageDestination(string message, IAnalyzeStatus destination)
        {
            this.message = message;
            this.destination = destination;
        }

        /// <summary>
        /// Without a destination this leaves Destination null, so readers must check it before use.
        /// </summary>
        public MessageDestination(string message)
        {
            this.message = message;
            this.destination = null;
        }

        public string Message => message;

        public IAnalyzeStatus? Destination => destination;

        public override string ToString() => Message;
    }
}
