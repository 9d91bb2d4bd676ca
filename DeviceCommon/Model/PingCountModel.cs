/*
 * Holds ping results for one target IP, with the gateway minimum, maximum, average and loss kept
 * as strings. The constructor sets only pingIP.
 */
using System;

namespace DeviceCommon.Model {
    public class PingCountModel {
        public string pingIP { get; set; }
        public string pcGatewayMin { get; set; }
        public string pcGatewayMax { get; set; }
        public string pcGatewayAverage { get; set; }
        public string pcGatewayLost { get; set; }

        public PingCountModel(String pingIP) {
            this.pingIP = pingIP;
        }
    }
}
