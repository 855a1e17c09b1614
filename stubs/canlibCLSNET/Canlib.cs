// Stand-in for the Kvaser CANlib .NET assembly (canlibCLSNET), which no package registry serves.
// It holds only the members that LanleRia's FenreRelCanWrapper calls. There is no Kvaser driver
// behind it: opening a channel answers canERR_NOTFOUND, as the real library does on a PC without
// a Kvaser interface, and every other call answers the same.
namespace canlibCLSNET
{
    public static class Canlib
    {
        public enum canStatus
        {
            canOK = 0,
            canERR_NOTFOUND = -3,
            canERR_TXBUFOFL = -13
        }

        public const int canBITRATE_1M = -1;
        public const int canBITRATE_500K = -2;
        public const int canBITRATE_250K = -3;
        public const int canBITRATE_125K = -4;
        public const int canBITRATE_100K = -5;
        public const int canBITRATE_62K = -6;
        public const int canBITRATE_50K = -7;
        public const int canBITRATE_83K = -8;
        public const int canBITRATE_10K = -9;

        public const int canOPEN_ACCEPT_VIRTUAL = 0x0020;
        public const int canDRIVER_NORMAL = 4;
        public const int canIOCTL_GET_EVENTHANDLE = 14;

        public static void canInitializeLibrary() { }

        public static canStatus canUnloadLibrary() { return canStatus.canOK; }

        public static int canOpenChannel(int channel, int flags) { return (int)canStatus.canERR_NOTFOUND; }

        public static canStatus canSetBusParams(int handle, int freq, int tseg1, int tseg2, int sjw, int noSamp, int syncmode) { return canStatus.canERR_NOTFOUND; }

        public static canStatus canSetBusOutputControl(int handle, int drivertype) { return canStatus.canERR_NOTFOUND; }

        public static canStatus canIoCtl(int handle, int func, ref object buffer) { return canStatus.canERR_NOTFOUND; }

        public static canStatus canBusOn(int handle) { return canStatus.canERR_NOTFOUND; }

        public static canStatus canBusOff(int handle) { return canStatus.canERR_NOTFOUND; }

        public static canStatus canClose(int handle) { return canStatus.canERR_NOTFOUND; }

        public static canStatus canWrite(int handle, int id, byte[] msg, int dlc, int flag) { return canStatus.canERR_NOTFOUND; }

        public static canStatus canRead(int handle, out int id, byte[] msg, out int dlc, out int flag, out long time)
        {
            id = 0; dlc = 0; flag = 0; time = 0;
            return canStatus.canERR_NOTFOUND;
        }

        public static canStatus canGetErrorText(canStatus err, out string msg)
        {
            msg = err.ToString();
            return canStatus.canOK;
        }
    }
}
