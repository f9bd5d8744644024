/*
 * Declares an empty TestData class with no fields or methods.
 */
namespace _PROJECT_NEW.Scripts.TestData
{
    public class TestData
    {
    }
}
