/*
 * Immutable record of one character, whether it matched, and its position; all three are set only
 * in the constructor.
 */
namespace AIProofread.utils
{
    public class CorrectionCharacter
    {
        public char Character { get; }
        public bool Matched { get; }
        public int Position { get; }

        public CorrectionCharacter(char character, bool matched, int position)
        {
            Character = character;
            Matched = matched;
            Position = position;
        }
    }
}
