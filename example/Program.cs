/*
 * Runs the kernel library once from the command line. It writes a log line, samples the resource
 * monitor for about a second and prints what it found for each disk and in total. It then sets all
 * four boost options, reads them and the trigger state back, and finally asks whether a VR device
 * is found. Each subsystem is initialised before use and released before the next one starts.
 */
using System;
using System.IO;
using System.Threading;
using SelreMex.Kernel;

namespace SelreMex.Example
{
    /// <summary>
    /// The kernel library's start: writes a log line, reads the resource monitor, sets the boost
    /// options and asks for a VR device, printing what each gives.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // All three arguments are read below, the second and third by UInt32.Parse, so fewer
            // than three ends the run with exit code 1 before anything is logged.
            if (args.Length < 3)
            {
                Console.WriteLine("usage: SelreMex.Example.exe MESSAGE RATIO SCHEME");
                return 1;
            }

            Log.bLogOnOff = true;
            Log.LogWriter(args[0]);
            // Rebuilds the log file's path: the temp directory, the Log assembly's name and
            // today's date, giving one file per calendar day.
            Console.WriteLine("Log file: " + Path.Combine(Path.GetTempPath(), typeof(Log).Assembly.GetName().Name + "_" + DateTime.Now.ToString("MM_dd_yyyy") + ".log"));

            LibHeader.ResourceMonitorInitialization();
            LibHeader.StartMonitor();
            // Lets the monitor run for a second between start and the read, so the figures cover
            // an interval.
            Thread.Sleep(1000);
            // uSize goes in as the room in each of the four arrays and comes back as the number of
            // entries filled, which then bounds the loop.
            UInt32 uSize = 64;
            UInt32[] DiskIndex = new UInt32[uSize], DiskType = new UInt32[uSize];
            UInt64[] DiskRead = new UInt64[uSize], DiskWrite = new UInt64[uSize];
            LibHeader.MSG_DATA msg = new LibHeader.MSG_DATA();
            LibHeader.GetDiskMonitorData(ref msg, ref uSize, DiskIndex, DiskType, DiskRead, DiskWrite);
            for (int i = 0; i < uSize; i++)
            {
                string sName;
                LibHeader.GetDiskDeviceName(out sName, DiskIndex[i]);
                Console.WriteLine("Disk {0} {1}: type {2}, read {3} bytes, written {4} bytes", DiskIndex[i], sName, DiskType[i], DiskRead[i], DiskWrite[i]);
            }
            Console.WriteLine("Disk found: {0}, read {1} bytes, written {2} bytes, CPU usage {3:F1}%", msg.bIsFindDisk, msg.llRead, msg.llWrite, msg.dCPUUsage);
            // The monitor is stopped before it is released, the reverse of the order it was set up
            // in.
            LibHeader.StopMonitor();
            LibHeader.ResourceMonitorRelease();

            LibHeader.BoostOptionInitialization();
            string sText;
            Console.WriteLine("Chip vendor: " + (LibHeader.GetChipVender(out sText) ? sText : "not found"));
            Console.WriteLine("Chipset: " + (LibHeader.GetChipsetName(out sText) ? sText : "not found"));
            // UInt32.Parse throws on text that is not a whole number from 0 to 4294967295, for
            // example "-1".
            LibHeader.SetCPURatioOption(true, UInt32.Parse(args[1]));
            LibHeader.SetPowerSchemeOption(true, UInt32.Parse(args[2]));
            LibHeader.SetCStateOption(true);
            LibHeader.SetBoostPolicyOption(true);
            // Both start at zero because they are passed by ref, which requires an assigned value.
            UInt32 uRatio = 0, uScheme = 0;
            bool bRatio = LibHeader.GetCPURatioOption(ref uRatio);
            bool bScheme = LibHeader.GetPowerSchemeOption(ref uScheme);
            Console.WriteLine("CPU ratio: {0} {1}, power scheme: {2} {3}, C-state: {4}, boost policy: {5}", bRatio, uRatio, bScheme, uScheme, LibHeader.GetCStateOption(), LibHeader.GetBoostPolicyOption());
            LibHeader.TRIGGER_DATA trigger = new LibHeader.TRIGGER_DATA();
            LibHeader.GetBoostTriggerState(ref trigger);
            Console.WriteLine("Trigger: BCLK {0}, ratio {1}, idle {2}, perf boost {3}, power {4}", trigger.bCPU_BCLK, trigger.bCPU_RATIO, trigger.bCPU_IDLE, trigger.bCPU_PERF_BOOST, trigger.bSYS_PWR);
            LibHeader.BoostOptionRelease();

            Console.WriteLine("VR found: " + LibHeader.IsVRFound());
            return 0;
        }
    }
}
