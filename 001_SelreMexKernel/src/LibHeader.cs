/*
 * Declares the managed entry points into three native libraries: a resource monitor that reports
 * disk and CPU figures, a boost-option library that reads chipset details and trigger state and
 * gets or sets CPU ratio, power scheme, C-state and boost-policy options, and a USB library query.
 * The class holds no state or logic of its own. Each call goes straight to the native export named
 * in its EntryPoint, or to the export with the method's own name where none is given. The two
 * structs are filled in place by the native side through ref parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Management;
using System.Xml.Serialization;

namespace SelreMex.Kernel
{
    public class LibHeader
    {
        #region[Monitoring]
        /// <summary>
        /// The argument-less lifecycle calls (Initialization, Release, Start, Stop, Reset) are
        /// declared Cdecl. The other imports in this class leave the calling convention at the
        /// platform default, Winapi.
        /// </summary>
        [DllImport("ActiveX_Resource_Monitor.dll", EntryPoint = "ResourceMonitorInitialization", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ResourceMonitorInitialization();

        [DllImport("ActiveX_Resource_Monitor.dll", EntryPoint = "ResourceMonitorRelease", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ResourceMonitorRelease();

        [DllImport("ActiveX_Resource_Monitor.dll", EntryPoint = "StartMonitor", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StartMonitor();

        [DllImport("ActiveX_Resource_Monitor.dll", EntryPoint = "StopMonitor", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StopMonitor();

        [DllImport("ActiveX_Resource_Monitor.dll", EntryPoint = "ResetMonitor", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ResetMonitor();

        /// <summary>
        /// The caller allocates the four arrays. Arrays of blittable UInt32/UInt64 are pinned and
        /// passed directly, so values the native side writes land in the caller's arrays. ArrSize
        /// is passed by reference, so the native side can both read it and change it.
        /// </summary>
        [DllImport("ActiveX_Resource_Monitor.dll", EntryPoint = "GetDiskMonitorData", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void GetDiskMonitorData(ref MSG_DATA msg, ref UInt32 ArrSize, UInt32[] DiskIndex, UInt32[] DiskType, UInt64[] DiskRead, UInt64[] DiskWrite);
        /// <summary>
        /// Field order and sizes must match the native struct. With sequential layout and default
        /// packing, the one-byte flag sits at offset 0 and is followed by padding, so llRead starts
        /// at 8, llWrite at 16 and dCPUUsage at 24, for 32 bytes in total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MSG_DATA
        {
            /// <summary>
            /// I1 marshals the flag as one byte instead of the default four-byte Win32 BOOL.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public bool bIsFindDisk;
            public UInt64 llRead;
            public UInt64 llWrite;
            public double dCPUUsage;
        }

        /// <summary>
        /// The native side hands back a BSTR, which the marshaller converts to a managed string and
        /// then frees.
        /// </summary>
        [DllImport("ActiveX_Resource_Monitor.dll", EntryPoint = "GetDiskDeviceName", SetLastError = true)]
        public static extern void GetDiskDeviceName([MarshalAs(UnmanagedType.BStr)] out string str, UInt32 _Index);
        #endregion

        #region[Boost Data/Option]
        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "BoostOptionInitialization", CallingConvention = CallingConvention.Cdecl)]
        public static extern void BoostOptionInitialization();

        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "BoostOptionRelease", CallingConvention = CallingConvention.Cdecl)]
        public static extern void BoostOptionRelease();

        /// <summary>
        /// Without a return MarshalAs, this bool result is read as a four-byte Win32 BOOL. The
        /// Get*Option imports below instead read a single byte.
        /// </summary>
        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "GetChipVender", SetLastError = true)]
        public static extern bool GetChipVender([MarshalAs(UnmanagedType.BStr)] out string str);

        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "GetChipsetName", SetLastError = true)]
        public static extern bool GetChipsetName([MarshalAs(UnmanagedType.BStr)] out string str);

        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "GetBoostTriggerState", SetLastError = true)]
        public static extern bool GetBoostTriggerState(ref TRIGGER_DATA TriggerData);
        /// <summary>
        /// Holds five one-byte flags in sequence, five bytes with no padding between them, filled
        /// in place through the ref parameter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TRIGGER_DATA
        {
            [MarshalAs(UnmanagedType.I1)]
            public bool bCPU_BCLK;

            [MarshalAs(UnmanagedType.I1)]
            public bool bCPU_RATIO;

            [MarshalAs(UnmanagedType.I1)]
            public bool bCPU_IDLE;

            [MarshalAs(UnmanagedType.I1)]
            public bool bCPU_PERF_BOOST;

            [MarshalAs(UnmanagedType.I1)]
            public bool bSYS_PWR;
        }
        #endregion
        #region[Boost Option]
        /// <summary>
        /// The setters pass their flag as a four-byte Bool, while the matching getters read their
        /// return value as one byte (I1). Any edit must keep each side matching its own native
        /// signature.
        /// </summary>
        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "SetCPURatioOption", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void SetCPURatioOption([MarshalAs(UnmanagedType.Bool)] bool bCPURatioOption, UInt32 uRatioValue);

        /// <summary>
        /// The bool result and the ratio value written through the ref parameter are separate
        /// outputs.
        /// </summary>
        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "GetCPURatioOption", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetCPURatioOption(ref UInt32 uRatioValue);

        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "SetPowerSchemeOption", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void SetPowerSchemeOption([MarshalAs(UnmanagedType.Bool)] bool bPowerSchemeOption, UInt32 uPowerScheme);

        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "GetPowerSchemeOption", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPowerSchemeOption(ref UInt32 uPowerScheme);

        /// <summary>
        /// The C-state and boost-policy options carry only a flag, so their getters take no
        /// arguments.
        /// </summary>
        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "SetCStateOption", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void SetCStateOption([MarshalAs(UnmanagedType.Bool)] bool bCStateOption);

        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "GetCStateOption", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetCStateOption();

        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "SetBoostPolicyOption", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void SetBoostPolicyOption([MarshalAs(UnmanagedType.Bool)] bool bBoostPolicyOption);

        [DllImport("ActiveX_Boost_Option.dll", EntryPoint = "GetBoostPolicyOption", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetBoostPolicyOption();


        #endregion

        /// <summary>
        /// This import is loaded through a path with a Lib folder instead of a bare DLL name, and
        /// it returns an int rather than a bool.
        /// </summary>
        [DllImport("Lib\\USB_DLL.dll", CharSet = CharSet.Auto)]
        public static extern int IsVRFound();
    }
}
