/*
 * Holds the library's GUID as one shared constant string.
 */
namespace OI_Runtime
{
    public static class Global
    {
        // library GUID
        public const string cLibGUID = "F3C093C0-035B-4C33-BB28-C1FDE270D3B5";
    }
}
