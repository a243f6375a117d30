using System;
using System.Collections.Generic;

namespace Wish
{
    /// <summary>
    /// The lines shown in the dialogue box and the responses offered under them, by button number.
    /// </summary>
    public class DialogueNode
    {
        public List<string> dialogueText;
        public Dictionary<int, Response> responses;
    }

    public class Response
    {
        public Action action;
        public Func<string> responseText;
    }
}
