/* Stand-in for Winpplb.dll, the Argox label printer's PPLB driver, which is not on these machines.
 * One Argox printer is on USB; its device path is the file Winpplb.prn in the current directory.
 * B_CreatePrn appends to it, and each call up to B_Print_Out writes one line: its name and its
 * arguments separated by commas. Only the functions the program reaches are here. */
#include <stdarg.h>
#include <stdio.h>
#include <string.h>

#define USB_NAME "Argox OS-214 plus PPLB"
#define USB_PATH "Winpplb.prn"

static FILE *prn = NULL;

static int line(const char *format, ...)
{
    if (prn == NULL) return -1;
    va_list args;
    va_start(args, format);
    vfprintf(prn, format, args);
    va_end(args);
    fputc('\n', prn);
    return 0;
}

char *B_Get_DLL_Version(int nShowMessage) { return "Winpplb stand-in 1.0"; }

int B_GetUSBBufferLen(void) { return strlen(USB_NAME); }

int B_EnumUSB(char *buf)
{
    strcpy(buf, USB_NAME);
    return 0;
}

int B_GetUSBDeviceInfo(int nPort, char *pDeviceName, int *pDeviceNameLen, char *pDevicePath, int *pDevicePathLen)
{
    if (nPort != 1) return -1;
    strcpy(pDeviceName, USB_NAME);
    *pDeviceNameLen = strlen(USB_NAME);
    strcpy(pDevicePath, USB_PATH);
    *pDevicePathLen = strlen(USB_PATH);
    return 0;
}

void B_Set_CommTimeout(int ReadTotalTimeoutConstant, int WriteTotalTimeoutConstant) { }

int B_CreatePrn(int selection, const char *filename)
{
    prn = fopen(filename, "a");
    return prn != NULL ? 0 : -1;
}

int B_Set_DebugDialog(int nEnable) { return line("B_Set_DebugDialog %d", nEnable); }

int B_Select_Option(int option) { return line("B_Select_Option %d", option); }

int B_Set_Darkness(int darkness) { return line("B_Set_Darkness %d", darkness); }

int B_Del_Pcx(const char *pcxname) { return line("B_Del_Pcx %s", pcxname); }

int B_Set_Labwidth(int labwidth) { return line("B_Set_Labwidth %d", labwidth); }

int B_Prn_Barcode(int x, int y, int ori, const char *type, int narrow, int width, int height, char human, const char *data)
{
    return line("B_Prn_Barcode %d,%d,%d,%s,%d,%d,%d,%c,%s", x, y, ori, type, narrow, width, height, human, data);
}

int B_Prn_Text_TrueType_W(int x, int y, int FHeight, int FWidth, const char *FType, int Fspin, int FWeight,
                          int FItalic, int FUnline, int FStrikeOut, const char *id_name, const char *data)
{
    return line("B_Prn_Text_TrueType_W %d,%d,%d,%d,%s,%d,%d,%d,%d,%d,%s,%s",
                x, y, FHeight, FWidth, FType, Fspin, FWeight, FItalic, FUnline, FStrikeOut, id_name, data);
}

int B_Print_Out(int labset) { return line("B_Print_Out %d", labset); }

void B_ClosePrn(void)
{
    if (prn != NULL) fclose(prn);
    prn = NULL;
}
