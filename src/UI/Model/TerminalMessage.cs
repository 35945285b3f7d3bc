using System;

namespace UI.Model
{
    public class TerminalMessage : IComparable<TerminalMessage>
    {
        public string Code { get; set; }

        public int Number { get; set; }

        public string Text { get; set; }

        public int CompareTo(TerminalMessage other)
        {
            return this.Number.CompareTo(other.Number);
        }
    }
}
