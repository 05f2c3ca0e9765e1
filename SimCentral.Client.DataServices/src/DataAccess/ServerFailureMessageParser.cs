namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.Linq;

    public static class ServerFailureMessageParser
    {
        /// <summary>
        /// This is static mutable state that Parse sets from the second line when that line contains
        /// a colon, and otherwise to null; it is shared across threads.
        /// </summary>
        public static string Caption { get; set; }  = null;
        /// <summary>
        /// Parses the server message.
        /// </summary>
        /// <param name="message">
        /// The server message to be parsed.
        /// </param>
        /// <param name="stringComparison">
        /// The string comparison to use when parsing.
        /// </param>
        /// <returns>
        /// Parsed message. 
        /// </returns>
        public static string Parse(string message, StringComparison stringComparison)
        {
            string parsedMessage = message;

            // For type initialization failures, everything before the first '>' is dropped. The
            // '>' itself is kept, and that affects which colon is found next.
            if (message.Contains("TypeInitializationException") && message.IndexOf('>') >= 0)
            {
                message = message.Substring(message.IndexOf('>'));
            }
            int firstColon = message.IndexOf(':');

            // With no colon, or no newline after the colon, the original message is returned in
            // full, only trimmed.
            if (firstColon >= 0)
            {
                int firstReturn = message.IndexOf('\n', firstColon);
                if (firstReturn >= 0)
                {
                    // This takes the text between the first colon and the next newline. For "Err:
                    // bad\nx", the colon is at 3 and the newline at 8, giving length 4, which is "
                    // bad" and becomes "bad" after trimming.
                    int indexOfstring = firstReturn - firstColon - 1;
                    parsedMessage = message.Substring(firstColon+1, indexOfstring); // Extract string from start of message to the 1st return
                }
            }

            parsedMessage = parsedMessage.Trim();
            var messageLines = message.Split('\n');
            // A caption is taken only when there are at least three lines. It is the text after
            // the first colon on the second line.
            if(messageLines.Length>2 && messageLines[1].Contains(':'))
            {
                string candidate = messageLines[1];               
                Caption = candidate.Substring(candidate.IndexOf(':') + 1).Trim();
            }
            else
            {
                Caption = null;
            }
            return parsedMessage;

        }
    }
}
