using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace LanleRia
{
    //动态库状态返回值
    [Flags]
    public enum ECANStatus : uint
    {
        /// <summary>
        /// STATUS_ERR is zero, so HasFlag(STATUS_ERR) is true for every result. Compare for
        /// equality with STATUS_OK instead.
        /// </summary>
        STATUS_ERR = 0,
        STATUS_OK = 1,
    }

    ///*------------USB-CAN 设备数据结构定义---------------*/
    //CAN帧结构体
    [StructLayout(LayoutKind.Sequential)]
    public struct CAN_OBJ
    {
        /// <summary>
        /// Field order and widths follow the driver's native frame layout. Reordering, resizing or
        /// inserting a field shifts every later field the driver reads.
        /// </summary>
        public uint ID;//帧ID，如果传送数据帧，数据帧的帧ID不能为0
        public uint TimeStamp;
        /*设备接收帧的时间标识，十进制，从CAN控制器初始化开始计时，单位为微秒。数据帧无效。*/

        public byte TimeFlag;//是否使用时间标识，为1时TimeStamp 有效，帧格式仅在扩展帧格式时才有效。
        public byte SendType;//发送标志。保留，未用
        public byte RemoteFlag;//是否是远程帧，0--数据帧,1--远程帧
        public byte ExternFlag;//是否是扩展帧，0--标准帧(11位id)  1--扩展帧(29位id)
        /// <summary>
        /// At most 8, the size of the data array.
        /// </summary>
        public byte DataLen;//数据长度DLC(<=8)，即CAN帧Data有几个字节，没有用到的空间不用填。
        /// <summary>
        /// Allocate data with 8 elements before passing the frame to Transmit. The marshaller
        /// copies exactly SizeConst elements and rejects a shorter array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] data;//CAN帧的8个数据字节
        /// <summary>
        /// Reserved is also marshalled inline as 3 bytes, so it needs a 3-element array when the
        /// struct is sent to native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Reserved;//保留
    };

    /// <summary>
    /// Receive fills this fixed block of 50 frames, so the length passed to Receive must not exceed
    /// 50. Only the returned count of frames is new data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CAN_OBJ_QUEUE
    {
        //返回的帧也叫作CAN帧（CAN frame）
        //每个CAN帧最多可以包含8个数据字节，由4部分组成：仲裁域（arbitral field）、控制域（control field） 、数据域(data field) 、校验域(CRC field ).
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public CAN_OBJ[] receiveMsg;
    }

    //初始化CAN参数结构体
    [StructLayout(LayoutKind.Sequential)]
    public struct INIT_CONFIG
    {
        /// <summary>
        /// The native layout is three uints followed by four bytes, 16 bytes in all. Keep every
        /// width and the order unchanged.
        /// </summary>
        public uint AccCode;
        public uint AccMask;
        public uint Reserved;
        public byte Filter;//1: baseCAN ID、extended ID. 2: base ID. 3: extended ID. 8~255: ignore frames with error ID
        /// <summary>
        /// Timing0 and Timing1 together set the bus bit timing, which has to match the other nodes
        /// on the bus.
        /// </summary>
        public byte Timing0;
        public byte Timing1;
        public byte Mode;//模式，0表示正常模式，1表示只听模式
    }


    //EEPROM信息结构体
    [StructLayout(LayoutKind.Sequential)]
    public struct BOARD_INFO
    {
        /// <summary>
        /// Five ushorts and one byte come before the arrays. The 20- and 40-byte fields are raw
        /// bytes, so decode them with an encoding before display.
        /// </summary>
        public ushort hw_Version;
        public ushort fw_Version;
        public ushort dr_Version;
        public ushort in_Version;
        public ushort irq_Num;
        public byte can_Num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] str_Serial_Num;//保留
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] str_hw_Type;//保留
        /// <summary>
        /// Four ushorts, 8 bytes. The count must stay 4 for the struct size to match.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public ushort[] Reserved;//保留
    };


    /*错误信息结构体*/
    [StructLayout(LayoutKind.Sequential)]
    public struct CAN_ERR_INFO
    {
        /// <summary>
        /// Passive_ErrData must stay 3 bytes long so that ArLost_ErrData lands at the offset the
        /// driver writes.
        /// </summary>
        public uint ErrCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Passive_ErrData;
        public byte ArLost_ErrData;
    };



    //CAN状态结构体
    [StructLayout(LayoutKind.Sequential)]
    public struct CAN_STATUS
    {
        /// <summary>
        /// Nine one-byte fields. Keep each of them byte-sized so that no offsets shift.
        /// </summary>
        public byte ErrInterrupt;//中断记录，读操作会清除。
        public byte regMode;
        public byte regStatus;
        public byte regALCapture;
        public byte regECCapture;
        public byte regEWLimit;
        public byte regRECounter;
        public byte regTECounter;
        public byte Reserved;
    }


    //动态库操作函数类
    public static class ECANDLL
    {    //使用DLL

        /// <summary>
        /// 打开设备
        /// </summary>
        /// <param name="DeviceType">设备类型。参照设备类型定义，可支持的设备数：10。</param>
        /// <param name="DeviceInd">设备序列号。最大支持同种设备最多10台。DeviceInd用来管理相同类型的哪一个设备。USB索引号为0~9。</param>
        /// <param name="Reserved">保留参数，通常为0。</param>
        /// <returns>1：成功 0：失败</returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus OpenDevice(UInt32 DeviceType, UInt32 DeviceInd, UInt32 Reserved);//打开设备

        /// <summary>
        /// 关闭设备。
        /// </summary>
        /// <param name="DeviceType">设备类型号。</param>
        /// <param name="DeviceInd">设备索引号，比如当只有一个USBCAN 设备时，索引号为0，有两个设备时，索引号可为 0、1</param>
        /// <returns>1：成功 0：失败</returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus CloseDevice(UInt32 DeviceType, UInt32 DeviceInd);//关闭设备

        /// <summary>
        /// 初始化指定的CAN通道。有多个CAN通道时，需要多次调用。
        /// </summary>
        /// <param name="DeviceType">设备类型。</param>
        /// <param name="DeviceInd">设备索引号。即当前使用的设备是此计算机上同类型CAN卡的第几块卡。</param>
        /// <param name="CANInd">第几路CAN。即对应卡的CAN通道号，CAN0，或是是CAN1</param>
        /// <param name="InitConfig">初始化参数结构。</param>
        /// <returns>1：成功 0：失败</returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus InitCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, ref INIT_CONFIG InitConfig);//初始化设备和参数，单路CAN卡固定第二个参数为0


        /// <summary>
        /// 启动CAN 通道
        /// </summary>
        /// <param name="DeviceType">设备类型。</param>
        /// <param name="DeviceInd">设备索引号。</param>
        /// <param name="CANInd">第几路CAN。即对应卡的CAN通道号，CAN0 或者CAN1，依卡所支持的CAN通道个数。</param>
        /// <returns></returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus StartCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);//启动设备，单路CAN卡固定第二个参数为0

        /// <summary>
        /// 复位指定的CAN 通道
        /// </summary>
        /// <param name="DeviceType">设备类型。</param>
        /// <param name="DeviceInd">设备索引号。</param>
        /// <param name="CANInd">第几路CAN。即对应卡的CAN通道号，CAN0 或者CAN1，依卡所支持的CAN通道个数。</param>
        /// <returns></returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus ResetCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);//发送复位CAN的指令

        /// <summary>
        /// 发送指令
        /// </summary>
        /// <param name="DeviceType">设备类型。</param>
        /// <param name="DeviceInd">设备索引号。</param>
        /// <param name="CANInd">第几路CAN。即对应卡的CAN通道号，CAN0 或者CAN1，依卡所支持的CAN通道个数。</param>
        /// <param name="Send">CAN_OBJ[]欲发送的CAN帧数组。维数要和参数Length 相同。VCI_CAN_OBJ 具体结构参照结构体定义。</param>
        /// <param name="length">要发送的帧的个数。</param>
        /// <returns>发送状态。</returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus Transmit(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, CAN_OBJ[] Send, UInt16 length);//发送数据

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="DeviceType">设备类型。</param>
        /// <param name="DeviceInd">设备索引号。</param>
        /// <param name="CANInd">第几路CAN。即对应卡的CAN通道号，CAN0 或者CAN1，依卡所支持的CAN通道个数。</param>
        /// <param name="Receive">VCI_CAN_OBJ[] 用来接收的CAN帧数，维数需要足够。</param>
        /// <param name="length">保留参数，通常为50</param>
        /// <param name="WaitTime">保留参数，通常为-1。</param>
        /// <returns>返回实际读取到的得帧数。如果返回值>0,则说明读取到的数据，如果返回0xFFFFFFFF，则说明读取数据时候，设备已经离线。</returns>
        [DllImport("ECanVci.dll")]
        public static extern int Receive(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, out CAN_OBJ_QUEUE Receive, UInt32 length, Int32 WaitTime = -1);//接收数据

        /// <summary>
        /// 读取错误信息
        /// </summary>
        /// <param name="DeviceType">设备类型。</param>
        /// <param name="DeviceInd">设备索引号。</param>
        /// <param name="CANInd">第几路CAN。即对应卡的CAN通道号，CAN0 或者CAN1，依卡所支持的CAN通道个数。</param>
        /// <param name="ReadErrInfo"> error信息。</param>
        /// <returns></returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus ReadErrInfo(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, out CAN_ERR_INFO ReadErrInfo);

        /// <summary>
        /// 读取板卡信息。需要在OpenDevice成功后调用。
        /// </summary>
        /// <param name="DeviceType">设备类型。</param>
        /// <param name="DeviceInd">设备索引号。</param>
        /// <param name="ReadErrInfo">输出参数：VCI_BOARD_INFO结构体指针，用来存储读取的出来的VCI_BOARD_INFO结构体。</param>
        /// <returns>通常返回1</returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus ReadBoardInfo(UInt32 DeviceType, UInt32 DeviceInd, out BOARD_INFO ReadErrInfo);

        /// <summary>
        /// 查询指定通道的状态。
        /// </summary>
        /// <param name="DeviceType">设备类型。</param>
        /// <param name="DeviceInd">设备索引号。</param>
        /// <param name="CANIndex">第几路CAN。即对应卡的CAN通道号，CAN0 或者CAN1，依卡所支持的CAN通道个数。</param>
        /// <param name="ReadCanStatus">指向结构VCI_CAN_STATUS类型变量的指针，该结构包含返回的状态信息。</param>
        /// <returns></returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus ReadCanStatus(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANIndex, out CAN_STATUS ReadCanStatus);//读取状态

        /// <summary>
        /// 清除指定通道的接收区数据。
        /// </summary>
        /// <param name="DeviceType">设备类型。参照设备类型定义，可支持的设备数：10。</param>
        /// <param name="DeviceInd">设备索引号。</param>
        /// <param name="CANInd">第几路CAN。即对应卡的CAN通道号，CAN0，或是是CAN1</param>
        /// <returns></returns>
        [DllImport("ECanVci.dll")]
        public static extern ECANStatus ClearBuffer(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);//清空指定通道缓存

        /// <summary>
        /// 获取通讯接收缓存区中无处理数据的帧数。
        /// </summary>
        /// <param name="DeviceType">设备类型。</param>
        /// <param name="DeviceInd">设备索引号。</param>
        /// <param name="CANInd">第几路CAN。即对应卡的CAN通道号，CAN0 或者CAN1，依卡所支持的CAN通道个数。</param>
        /// <returns>0表示缓冲区数据已经读取完或者没有读取到数据。</returns>
        [DllImport("ECanVci.dll")]
        public static extern int GetReceiveNum(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
    }
}
