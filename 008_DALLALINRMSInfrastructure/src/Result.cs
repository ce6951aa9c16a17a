/*
 * Carries a message back from an operation; SetShortcutKey leaves it null unless the key clashes.
 */
namespace DALLALIN.RMS.Infrastructure
{
    public class Result
    {
        public string Message
        {
            get;set;
        }
    }
}
