/*
 * Enumerates four prompt placement choices, including two separate lower positions.
 */
namespace ObdaRix.Graphics
{
    public enum PromptPosition
    {
        Upper,
        Center,
        Lower,
        Lower2
    }
}
