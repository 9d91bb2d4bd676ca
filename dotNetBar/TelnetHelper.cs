/*
 * Telnet negotiation codes: the IAC, WILL, WONT, DO and DONT command bytes and the
 * suppress-go-ahead option number.
 */
namespace dotNetBar
{
    using System.Net.Sockets;
    using System.Runtime.CompilerServices;

    internal enum Options
    {
        SGA = 3
    }

    internal enum Verbs
    {
        WILL = 251,
        WONT = 252,
        DO = 253,
        DONT = 254,
        IAC = 255
    }
}
