/*
 * Runs LibHeader against the machine it is on, with no fakes. The tests check that disk figures
 * fit the room given and add up to the reported totals, that each boost option reads back as it
 * was set and shows in its trigger flag, and that the VR query answers 0 or 1. Each test frees
 * what it initialised in a finally block, so a failed assert does not leave the monitor or options
 * active.
 */
using System;
using System.Linq;
using SelreMex.Kernel;
using Xunit;

namespace SelreMex.Tests
{
    public class LibHeaderTests
    {
        [Fact]
        public void MonitorReportsEachDiskWithinTheRoomAndTotalsOverThem()
        {
            LibHeader.ResourceMonitorInitialization();
            LibHeader.StartMonitor();
            try
            {
                const int iRoom = 64;
                UInt32 uSize = iRoom;
                UInt32[] index = new UInt32[iRoom], type = new UInt32[iRoom];
                UInt64[] read = new UInt64[iRoom], write = new UInt64[iRoom];
                LibHeader.MSG_DATA msg = new LibHeader.MSG_DATA();
                LibHeader.GetDiskMonitorData(ref msg, ref uSize, index, type, read, write);

                // After the call, uSize holds the number of disks filled, at least one and never
                // more than the 64 slots offered.
                Assert.InRange(uSize, 1u, (UInt32)iRoom);
                Assert.True(msg.bIsFindDisk);
                // The totals must equal the sums over only the filled entries. Seeding Aggregate
                // with 0UL keeps the sum an unsigned 64-bit value.
                Assert.Equal(msg.llRead, read.Take((int)uSize).Aggregate(0UL, (a, b) => a + b));
                Assert.Equal(msg.llWrite, write.Take((int)uSize).Aggregate(0UL, (a, b) => a + b));
                Assert.InRange(msg.dCPUUsage, 0.0, 100.0);
                for (int i = 0; i < uSize; i++)
                {
                    string sName;
                    LibHeader.GetDiskDeviceName(out sName, index[i]);
                    Assert.False(string.IsNullOrEmpty(sName));
                    Assert.InRange(type[i], 0u, 1u);
                }

                // Calls again with room for one disk fewer. With 3 disks found, uFewer goes in as
                // 2 and must come back between 0 and 2. The check is skipped when only one disk is
                // found.
                if (uSize > 1)
                {
                    UInt32 uFewer = uSize - 1;
                    LibHeader.GetDiskMonitorData(ref msg, ref uFewer, index, type, read, write);
                    Assert.InRange(uFewer, 0u, uSize - 1);
                }
            }
            finally
            {
                LibHeader.StopMonitor();
                LibHeader.ResourceMonitorRelease();
            }
        }

        [Fact]
        public void EachBoostOptionIsReadBackAndDrivesTheTriggerState()
        {
            LibHeader.BoostOptionInitialization();
            try
            {
                // Each option is set both ways, on and then off, so the second pass shows that the
                // first pass's values were replaced.
                foreach (bool bOn in new[] { true, false })
                {
                    // The values differ between passes (ratio 7 then 3, scheme 8 then 4), so a
                    // stale read fails the test.
                    UInt32 uValue = bOn ? 7u : 3u;
                    LibHeader.SetCPURatioOption(bOn, uValue);
                    LibHeader.SetPowerSchemeOption(bOn, uValue + 1);
                    LibHeader.SetCStateOption(bOn);
                    // Boost policy is set opposite to the other options, so each trigger flag must
                    // follow its own option rather than all options together.
                    LibHeader.SetBoostPolicyOption(!bOn);

                    UInt32 uRatio = 0, uScheme = 0;
                    Assert.Equal(bOn, LibHeader.GetCPURatioOption(ref uRatio));
                    Assert.Equal(uValue, uRatio);
                    Assert.Equal(bOn, LibHeader.GetPowerSchemeOption(ref uScheme));
                    Assert.Equal(uValue + 1, uScheme);
                    Assert.Equal(bOn, LibHeader.GetCStateOption());
                    Assert.Equal(!bOn, LibHeader.GetBoostPolicyOption());

                    LibHeader.TRIGGER_DATA trigger = new LibHeader.TRIGGER_DATA();
                    Assert.True(LibHeader.GetBoostTriggerState(ref trigger));
                    // No option here drives the BCLK flag, so it is expected to be off in both
                    // passes.
                    Assert.False(trigger.bCPU_BCLK);
                    Assert.Equal(bOn, trigger.bCPU_RATIO);
                    Assert.Equal(bOn, trigger.bSYS_PWR);
                    Assert.Equal(bOn, trigger.bCPU_IDLE);
                    Assert.Equal(!bOn, trigger.bCPU_PERF_BOOST);
                }
            }
            finally
            {
                LibHeader.BoostOptionRelease();
            }
        }

        [Fact]
        public void IsVRFoundIsReachedThroughItsLibPath()
        {
            Assert.InRange(LibHeader.IsVRFound(), 0, 1);
        }
    }
}
