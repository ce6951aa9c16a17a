/*
 * Declares an empty class with a constructor that does nothing and no state.
 */
namespace DALLALIN.RMS.Print;
public class PrintTest
{
    public PrintTest()
    {

    }
}
