/*
 * The curves that Easing.Ease can apply between two values.
 */
namespace Common.Utils
{
    public enum EaseType
    {
        Linear,
        OutBack
    }
}
