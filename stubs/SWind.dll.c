/* Stand-in for SWind.dll, the caller-ID voice card's driver, which is not on these machines.
 * The numbers received on the card's lines are in the file SWind.cid in the current directory,
 * one line for each channel. Only the functions the program calls are here. */
#include <stdio.h>
#include <string.h>

#define CID_FILE "SWind.cid"

int SW_Init(void) { return 0; }

int SW_SetType(int DeviceType) { return 0; }

int SW_Free(void) { return 0; }

/* As in the driver, the returned text is in the card's own buffer: the caller copies it and does not free it. */
char *SW_GetStrCID(int nIndex)
{
    static char line[256];
    line[0] = '\0';
    FILE *f = fopen(CID_FILE, "r");
    if (f != NULL) {
        for (int i = 0; i <= nIndex; i++)
            if (fgets(line, sizeof line, f) == NULL) {
                line[0] = '\0';
                break;
            }
        fclose(f);
    }
    line[strcspn(line, "\r\n")] = '\0';
    return line;
}
