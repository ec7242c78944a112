/* Stand-in for Mwic_32.dll, the SLE4442 contact-card reader's driver, which is not on these machines.
 * The card on the reader is the file Mwic_32.card in the current directory: 256 bytes of main memory
 * followed by the 3-byte PSC. Without the file the reader holds a new card: memory all 0, PSC FF FF FF.
 * Only the functions the program calls are here. */
#include <stdio.h>
#include <string.h>

#define CARD_FILE "Mwic_32.card"

static unsigned char card[256 + 3];
static int psc_verified = 0;

static int hex_digit(char c)
{
    if (c >= '0' && c <= '9') return c - '0';
    if (c >= 'a' && c <= 'f') return c - 'a' + 10;
    if (c >= 'A' && c <= 'F') return c - 'A' + 10;
    return 0;
}

static int open_reader(void)
{
    FILE *f = fopen(CARD_FILE, "rb");
    if (f == NULL || fread(card, 1, sizeof card, f) != sizeof card) {
        memset(card, 0, 256);
        memset(card + 256, 0xFF, 3);
    }
    if (f != NULL) fclose(f);
    psc_verified = 0;
    return 1;
}

int ic_init(short port, int baud) { return open_reader(); }

int ic_usbinit(void) { return open_reader(); }

short ic_exit(int icdev) { return 0; }

short dv_beep(int icdev, short time) { return 0; }

short asc_hex(const char *asc, unsigned char *hex, int length)
{
    for (int i = 0; i + 1 < length; i += 2)
        hex[i / 2] = hex_digit(asc[i]) << 4 | hex_digit(asc[i + 1]);
    return 0;
}

short csc_4442(int icdev, short len, const unsigned char *psc)
{
    psc_verified = len == 3 && memcmp(psc, card + 256, 3) == 0;
    return psc_verified ? 0 : 1;
}

short srd_ver(int icdev, int len, char *ver)
{
    snprintf(ver, len, "Mwic_32 stand-in 1.0");
    return 0;
}

short srd_4442(int icdev, unsigned short offset, unsigned short len, unsigned char *r_string)
{
    if (offset + len > 256) return 1;
    memcpy(r_string, card + offset, len);
    return 0;
}

short swr_4442(int icdev, unsigned short offset, unsigned short len, const unsigned char *w_string)
{
    if (offset + len > 256 || !psc_verified) return 1;
    memcpy(card + offset, w_string, len);
    FILE *f = fopen(CARD_FILE, "wb");
    if (f == NULL) return 1;
    size_t written = fwrite(card, 1, sizeof card, f);
    fclose(f);
    return written == sizeof card ? 0 : 1;
}
