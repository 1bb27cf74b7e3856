/*
 * Values 1 and 2 match XdbGender, so the two enums convert by cast.
 */
namespace CariVu.Model
{
    public enum Gender
    {
        Male = 1,
        Female = 2
    }
}
