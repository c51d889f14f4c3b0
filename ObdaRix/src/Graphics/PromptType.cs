/*
 * Enumerates two prompt display styles: regular and blinking.
 */
namespace ObdaRix.Graphics
{
    public enum PromptType
    {
        Regular,
        Blinking
    }
}
