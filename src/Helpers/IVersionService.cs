/*
 * Gives the version name of the running app as a string.
 */
namespace ZalraVex.Helpers;

public interface IVersionService
{
    string GetVersionName();
}
