/*
 * Declares struct layouts for a CAN adapter's native API: a frame, an init configuration and an
 * error record, with fixed-size arrays marshalled inline.
 */
using System;
using System.Runtime.InteropServices;
using canlibCLSNET;
using System.Windows.Forms;
using PriveVel;

namespace LanleRia {
	[Flags]
	public enum ECANStatus : uint
	{
		/// <summary>
		/// Zero value, so a default ECANStatus reads as STATUS_ERR.
		/// </summary>
		STATUS_ERR		= 0,
		STATUS_OK		= 1
	}

	public struct CAN_OBJ	
	{
        public UInt32 ID;
        public UInt32 TimeStamp;
        public Byte TimeFlag;
        public Byte SendType;
        public Byte RemoteFlag;
        public Byte ExternFlag;
        public Byte DataLen;
        /// <summary>
        /// Eight bytes inline, the same size as the frames BuildCanMessage fills.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 8)]
        public Byte[] data;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
        public Byte[] Reserved;
    };
    
	public struct INIT_CONFIG
	{
        public UInt32 AccCode;
        public UInt32 AccMask;
        public UInt32 Reserved;
        public Byte Filter;
        public Byte Timing0;
        public Byte Timing1;
        public Byte Mode;   
	};

    public struct CAN_ERR_INFO
    {
        public uint ErrCode;
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Passive_ErrData;
        public byte ArLost_ErrData;
    };
}
