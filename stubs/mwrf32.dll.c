/* Stand-in for mwrf32.dll, the Mifare S50 card reader's driver, which is not on these machines.
 * The card on the reader is the file mwrf32.card in the current directory: a 1024-byte image of
 * 16 sectors of 4 blocks of 16 bytes, key A in the first 6 bytes of each sector's last block.
 * Without the file the reader holds a factory-new card. Only the functions the program calls are here. */
#include <stdio.h>
#include <string.h>

#define CARD_FILE "mwrf32.card"

static unsigned char card[1024];
static unsigned char keys[8][16][6];
static int key_digits[8][16];
static int card_found = 0;
static int auth_sector = -1;

static int hex_digit(char c)
{
    if (c >= '0' && c <= '9') return c - '0';
    if (c >= 'a' && c <= 'f') return c - 'a' + 10;
    if (c >= 'A' && c <= 'F') return c - 'A' + 10;
    return -1;
}

static void load_card(void)
{
    FILE *f = fopen(CARD_FILE, "rb");
    if (f != NULL && fread(card, 1, sizeof card, f) == sizeof card) {
        fclose(f);
        return;
    }
    if (f != NULL) fclose(f);
    static const unsigned char snr[4] = { 0x3A, 0x7C, 0x91, 0x2E };
    memset(card, 0, sizeof card);
    memcpy(card, snr, 4);
    card[4] = snr[0] ^ snr[1] ^ snr[2] ^ snr[3];
    for (int sector = 0; sector < 16; sector++)
        memset(card + sector * 64 + 48, 0xFF, 6);
}

int rf_init(short port, int baud)
{
    card_found = 0;
    auth_sector = -1;
    return 0;
}

short rf_exit(int icdev) { return 0; }

short rf_beep(int icdev, int msec) { return 0; }

short rf_load_key_hex(int icdev, int mode, int secnr, const char *key)
{
    if (mode < 0 || mode >= 8 || secnr < 0 || secnr >= 16) return 1;
    int n = 0;
    memset(keys[mode][secnr], 0, 6);
    for (; n < 12 && hex_digit(key[n]) >= 0; n++)
        keys[mode][secnr][n / 2] |= hex_digit(key[n]) << (n % 2 ? 0 : 4);
    key_digits[mode][secnr] = n;
    return 0;
}

short rf_card(int icdev, int mode, unsigned char *snr)
{
    load_card();
    memcpy(snr, card, 4);
    card_found = 1;
    return 0;
}

short rf_authentication(int icdev, int mode, int secnr)
{
    auth_sector = -1;
    if (!card_found) return 1;
    if (mode < 0 || mode >= 8 || secnr < 0 || secnr >= 16 || key_digits[mode][secnr] != 12
        || memcmp(keys[mode][secnr], card + secnr * 64 + 48, 6) != 0)
        return 4;
    auth_sector = secnr;
    return 0;
}

short rf_read(int icdev, int blocknr, unsigned char *databuff)
{
    if (blocknr < 0 || blocknr / 4 != auth_sector) return 1;
    memcpy(databuff, card + blocknr * 16, 16);
    return 0;
}

short rf_write(int icdev, int blocknr, const unsigned char *databuff)
{
    if (blocknr < 0 || blocknr / 4 != auth_sector) return 1;
    memcpy(card + blocknr * 16, databuff, 16);
    FILE *f = fopen(CARD_FILE, "wb");
    if (f == NULL) return 1;
    size_t written = fwrite(card, 1, sizeof card, f);
    fclose(f);
    return written == sizeof card ? 0 : 1;
}
