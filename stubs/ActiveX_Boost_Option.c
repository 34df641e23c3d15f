/* Stand-in for the device vendor's native boost option library (ActiveX_Boost_Option.dll).
   It keeps the options in memory and reads the chip vendor from /proc/cpuinfo and the chipset
   from /sys/class/dmi/id/board_name. */
#include <stdio.h>
#include "bstr.h"

typedef struct {
    unsigned char bCPU_BCLK;
    unsigned char bCPU_RATIO;
    unsigned char bCPU_IDLE;
    unsigned char bCPU_PERF_BOOST;
    unsigned char bSYS_PWR;
} TRIGGER_DATA;

static int bCPURatio, bPowerScheme, bCState, bBoostPolicy;
static unsigned int uRatio, uScheme;

void BoostOptionInitialization(void)
{
    bCPURatio = bPowerScheme = bCState = bBoostPolicy = 0;
    uRatio = uScheme = 0;
}

void BoostOptionRelease(void)
{
    BoostOptionInitialization();
}

/* Hands out the text after the first line of the file that starts with key (all of the first
   line when key is ""), without its "\t: " and line end; false where that is not there. */
static int ReadValue(const char *file, const char *key, uint16_t **str)
{
    char line[512], *v = NULL;
    FILE *f = fopen(file, "r");
    *str = NULL;
    while (f && !v && fgets(line, sizeof line, f))
        if (strncmp(line, key, strlen(key)) == 0)
            v = line + strlen(key) + strspn(line + strlen(key), "\t :");
    if (f)
        fclose(f);
    if (!v)
        return 0;
    v[strcspn(v, "\n")] = 0;
    *str = MakeBStr(v);
    return 1;
}

int GetChipVender(uint16_t **str)
{
    return ReadValue("/proc/cpuinfo", "vendor_id", str);
}

int GetChipsetName(uint16_t **str)
{
    return ReadValue("/sys/class/dmi/id/board_name", "", str);
}

int GetBoostTriggerState(TRIGGER_DATA *TriggerData)
{
    TriggerData->bCPU_BCLK = 0;
    TriggerData->bCPU_RATIO = bCPURatio != 0;
    TriggerData->bCPU_IDLE = bCState != 0;
    TriggerData->bCPU_PERF_BOOST = bBoostPolicy != 0;
    TriggerData->bSYS_PWR = bPowerScheme != 0;
    return 1;
}

void SetCPURatioOption(int bCPURatioOption, unsigned int uRatioValue)
{
    bCPURatio = bCPURatioOption;
    uRatio = uRatioValue;
}

unsigned char GetCPURatioOption(unsigned int *uRatioValue)
{
    *uRatioValue = uRatio;
    return bCPURatio != 0;
}

void SetPowerSchemeOption(int bPowerSchemeOption, unsigned int uPowerScheme)
{
    bPowerScheme = bPowerSchemeOption;
    uScheme = uPowerScheme;
}

unsigned char GetPowerSchemeOption(unsigned int *uPowerScheme)
{
    *uPowerScheme = uScheme;
    return bPowerScheme != 0;
}

void SetCStateOption(int bCStateOption)
{
    bCState = bCStateOption;
}

unsigned char GetCStateOption(void)
{
    return bCState != 0;
}

void SetBoostPolicyOption(int bBoostPolicyOption)
{
    bBoostPolicy = bBoostPolicyOption;
}

unsigned char GetBoostPolicyOption(void)
{
    return bBoostPolicy != 0;
}
