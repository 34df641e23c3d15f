/* Stand-in for the device vendor's native resource monitor library (ActiveX_Resource_Monitor.dll).
   It reads Linux's own counters: the whole disks listed in /sys/block, their sectors from
   /proc/diskstats and CPU time from /proc/stat. */
#include <dirent.h>
#include <stdio.h>
#include "bstr.h"

#define MAX_DISKS 64

typedef struct {
    unsigned char bIsFindDisk;
    unsigned long long llRead;
    unsigned long long llWrite;
    double dCPUUsage;
} MSG_DATA;

static char sNames[MAX_DISKS][32];
static unsigned int uTypes[MAX_DISKS], uCount;
static unsigned long long llBaseRead[MAX_DISKS], llBaseWrite[MAX_DISKS];
static unsigned long long llLastBusy, llLastTotal;
static int bRunning;

/* Sectors read and written by each disk, in one pass over /proc/diskstats (512-byte sectors). */
static void ReadSectors(unsigned long long *read, unsigned long long *write)
{
    char line[512], dev[32];
    unsigned long long r, w;
    unsigned int i;
    FILE *f = fopen("/proc/diskstats", "r");
    memset(read, 0, uCount * sizeof *read);
    memset(write, 0, uCount * sizeof *write);
    if (!f)
        return;
    while (fgets(line, sizeof line, f))
        if (sscanf(line, "%*u %*u %31s %*u %*u %llu %*u %*u %*u %llu", dev, &r, &w) == 3)
            for (i = 0; i < uCount; i++)
                if (strcmp(dev, sNames[i]) == 0) {
                    read[i] = r;
                    write[i] = w;
                }
    fclose(f);
}

static void ReadCPU(unsigned long long *busy, unsigned long long *total)
{
    unsigned long long v[8] = {0};
    int i;
    FILE *f = fopen("/proc/stat", "r");
    *busy = *total = 0;
    if (!f)
        return;
    fscanf(f, "cpu %llu %llu %llu %llu %llu %llu %llu %llu", &v[0], &v[1], &v[2], &v[3], &v[4], &v[5], &v[6], &v[7]);
    fclose(f);
    for (i = 0; i < 8; i++)
        *total += v[i];
    *busy = *total - v[3] - v[4]; /* less idle and iowait */
}

void ResourceMonitorInitialization(void)
{
    char path[300];
    struct dirent *e;
    DIR *d = opendir("/sys/block");
    uCount = 0;
    bRunning = 0;
    while (d && (e = readdir(d)) && uCount < MAX_DISKS) {
        FILE *f;
        if (e->d_name[0] == '.')
            continue;
        snprintf(sNames[uCount], sizeof sNames[0], "%s", e->d_name);
        snprintf(path, sizeof path, "/sys/block/%s/queue/rotational", e->d_name);
        uTypes[uCount] = 0;
        if ((f = fopen(path, "r"))) {
            fscanf(f, "%u", &uTypes[uCount]);
            fclose(f);
        }
        uCount++;
    }
    if (d)
        closedir(d);
}

void ResourceMonitorRelease(void)
{
    uCount = 0;
    bRunning = 0;
}

void ResetMonitor(void)
{
    ReadSectors(llBaseRead, llBaseWrite);
    ReadCPU(&llLastBusy, &llLastTotal);
}

void StartMonitor(void)
{
    ResetMonitor();
    bRunning = 1;
}

void StopMonitor(void)
{
    bRunning = 0;
}

/* Fills at most *ArrSize disks and writes back how many it filled; the totals cover all disks.
   A stopped monitor reports nothing. */
void GetDiskMonitorData(MSG_DATA *msg, unsigned int *ArrSize, unsigned int *DiskIndex, unsigned int *DiskType,
                        unsigned long long *DiskRead, unsigned long long *DiskWrite)
{
    unsigned int i, uRoom = *ArrSize;
    unsigned long long r, w, busy, total, llNowRead[MAX_DISKS], llNowWrite[MAX_DISKS];
    memset(msg, 0, sizeof *msg);
    *ArrSize = 0;
    if (!bRunning)
        return;
    ReadSectors(llNowRead, llNowWrite);
    for (i = 0; i < uCount; i++) {
        r = (llNowRead[i] - llBaseRead[i]) * 512;
        w = (llNowWrite[i] - llBaseWrite[i]) * 512;
        msg->llRead += r;
        msg->llWrite += w;
        if (i < uRoom) {
            DiskIndex[i] = i;
            DiskType[i] = uTypes[i];
            DiskRead[i] = r;
            DiskWrite[i] = w;
            *ArrSize = i + 1;
        }
    }
    msg->bIsFindDisk = uCount > 0;
    ReadCPU(&busy, &total);
    if (total > llLastTotal)
        msg->dCPUUsage = 100.0 * (busy - llLastBusy) / (total - llLastTotal);
    llLastBusy = busy;
    llLastTotal = total;
}

void GetDiskDeviceName(uint16_t **str, unsigned int _Index)
{
    *str = _Index < uCount ? MakeBStr(sNames[_Index]) : NULL;
}
