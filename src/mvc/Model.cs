/*
 * Empty Element subclass with no members of its own.
 */
namespace mvc
{
    public class Model : Element
    {
    }
}
