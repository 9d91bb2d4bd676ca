/*
 * Kinds of input: unknown, IP, MAC, or either MAC or IP.
 */
namespace dotNetBar
{
    public enum InputType
    {
        Unknow,
        IP,
        MAC,
        MAC_OR_IP
    }
}
