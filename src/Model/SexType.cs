/*
 * Sex of a person; Man is the default value, zero.
 */
namespace ZalraVex.Model
{
    public enum SexType
    {
        Man,
        Woman
    }
}
