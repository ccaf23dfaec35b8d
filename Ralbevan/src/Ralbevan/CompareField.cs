/*
 * Names five comparison fields, with explicit int values from zero to four.
 */
namespace Ralbevan
{
    public enum CompareField : int
    {
        Position = 0,
        Code = 1,
        Note = 2,
        Grade = 3,
        Photo = 4
    }
}
