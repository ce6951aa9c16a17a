/*
 * One SQL upgrade step: the script text and its version.
 */
namespace DALLALIN.RMS.Services
{
    public interface ISqlUpgrade
    {
        string Version { get; }

        string Sql { get; }
    }
}
