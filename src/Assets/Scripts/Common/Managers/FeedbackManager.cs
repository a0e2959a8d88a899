using System;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Opens the mail client with feedbackEmail and the given text as the message body.
    /// </summary>
    public class FeedbackManager : Manager
    {
        public string feedbackEmail;

        public void SendFeedback(string text)
        {
            // The body is percent-escaped, so spaces, newlines and & don't break the link; "a b"
            // becomes "a%20b".
            Application.OpenURL("mailto:" + feedbackEmail + "?body=" + Uri.EscapeDataString(text));
        }
    }
}
