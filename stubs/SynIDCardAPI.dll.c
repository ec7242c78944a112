/* Stand-in for SynIDCardAPI.dll, the second-generation ID card reader's driver, which is not on these machines.
 * One USB reader is on port 1001. The card on it is the file SynIDCard.txt in the current directory:
 * nine UTF-8 lines (name, sex, nation, born, address, ID number, issuing authority, valid from, valid to).
 * Without the file there is no card. Only the functions the program calls are here. */
#include <stdio.h>
#include <string.h>

#define CARD_FILE "SynIDCard.txt"
#define USB_PORT 1001

#pragma pack(push, 1)
typedef struct {
    char Name[32];
    char Sex[6];
    char Nation[20];
    char Born[18];
    char Address[72];
    char IDCardNo[38];
    char GrantDept[32];
    char UserLifeBegin[18];
    char UserLifeEnd[18];
    char reserved[38];
    char PhotoFileName[255];
} IDCardData;
#pragma pack(pop)

static int card_present(void)
{
    FILE *f = fopen(CARD_FILE, "r");
    if (f == NULL) return 0;
    fclose(f);
    return 1;
}

/* Copies one line into a field, cut to fit with its NUL, and not inside a UTF-8 character. */
static void read_field(FILE *f, char *field, size_t size)
{
    char line[512] = "";
    if (fgets(line, sizeof line, f) == NULL) line[0] = '\0';
    size_t n = strcspn(line, "\r\n");
    if (n > size - 1) {
        n = size - 1;
        while (n > 0 && (line[n] & 0xC0) == 0x80) n--;
    }
    memcpy(field, line, n);
    field[n] = '\0';
}

int Syn_FindReader(void) { return USB_PORT; }

int Syn_SetPhotoPath(int iOption, char *cPhotoPath) { return 0; }

int Syn_SetPhotoType(int iType) { return 0; }

int Syn_SetPhotoName(int iType) { return 0; }

int Syn_SetSexType(int iType) { return 0; }

int Syn_SetNationType(int iType) { return 0; }

int Syn_SetBornType(int iType) { return 0; }

int Syn_OpenPort(int iPort) { return iPort == USB_PORT ? 0 : -1; }

int Syn_SetMaxRFByte(int iPort, unsigned char ucByte, int iIfOpen) { return iPort == USB_PORT ? 0 : -1; }

int Syn_StartFindIDCard(int iPort, unsigned char *pucIIN, int iIfOpen) { return card_present() ? 0 : -1; }

int Syn_SelectIDCard(int iPort, unsigned char *pucSN, int iIfOpen) { return card_present() ? 0 : -1; }

int Syn_ReadMsg(int iPort, int iIfOpen, IDCardData *data)
{
    FILE *f = fopen(CARD_FILE, "r");
    if (f == NULL) return -1;
    memset(data, 0, sizeof *data);
    read_field(f, data->Name, sizeof data->Name);
    read_field(f, data->Sex, sizeof data->Sex);
    read_field(f, data->Nation, sizeof data->Nation);
    read_field(f, data->Born, sizeof data->Born);
    read_field(f, data->Address, sizeof data->Address);
    read_field(f, data->IDCardNo, sizeof data->IDCardNo);
    read_field(f, data->GrantDept, sizeof data->GrantDept);
    read_field(f, data->UserLifeBegin, sizeof data->UserLifeBegin);
    read_field(f, data->UserLifeEnd, sizeof data->UserLifeEnd);
    fclose(f);
    return 0;
}
