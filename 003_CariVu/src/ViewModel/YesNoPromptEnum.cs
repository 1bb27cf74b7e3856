/*
 * The members carry explicit values 1 to 3, so the default value 0 matches no member.
 */
namespace CariVu.ViewModel
{
    public enum YesNoPromptEnum
    {
        No = 1,
        Yes = 2,
        Prompt = 3
    }
}
