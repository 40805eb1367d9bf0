/*
 * Choices for padding a value on the right, left, or not at all.
 */
namespace D10IntegrationLib.Defines
{
    public enum PaddingStyle
    {
        PAD_RIGHT,
        PAD_LEFT,
        PAD_NONE
    }
}
