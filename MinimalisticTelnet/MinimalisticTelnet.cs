using System.Net.Sockets;
using dotNetBar;

namespace MinimalisticTelnet {
    /// <summary>
    /// Same telnet command bytes as in the dotNetBar namespace.
    /// </summary>
    enum Verbs {
        WILL = 251,
        WONT = 252,
        DO = 253,
        DONT = 254,
        IAC = 255
    }

    enum Options {
        SGA = 3
    }
}
