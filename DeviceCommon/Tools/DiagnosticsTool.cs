/*
 * Declares an internal class with no members.
 */
namespace DeviceCommon.Tools
{
    class DiagnosticsTool
    {
    }
}
