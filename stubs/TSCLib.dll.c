/* Stand-in for TSCLib.dll, the TSC label printer's driver, which is not on these machines.
 * openport(name) appends to the file "<name>.prn" in the current directory, which stands for what
 * reaches that printer: each call writes one line, its name and its arguments separated by commas.
 * Only the functions the program calls are here. */
#include <stdarg.h>
#include <stdio.h>

static FILE *port = NULL;

static int line(const char *format, ...)
{
    if (port == NULL) return 0;
    va_list args;
    va_start(args, format);
    vfprintf(port, format, args);
    va_end(args);
    fputc('\n', port);
    return 1;
}

int openport(const char *printername)
{
    char path[1024];
    snprintf(path, sizeof path, "%s.prn", printername);
    port = fopen(path, "a");
    return port != NULL;
}

int setup(const char *width, const char *height, const char *speed, const char *density,
          const char *sensor, const char *vertical, const char *offset)
{
    return line("setup %s,%s,%s,%s,%s,%s,%s", width, height, speed, density, sensor, vertical, offset);
}

int clearbuffer(void) { return line("clearbuffer"); }

int sendcommand(const char *printercommand) { return line("sendcommand %s", printercommand); }

int barcode(const char *x, const char *y, const char *type, const char *height, const char *readable,
            const char *rotation, const char *narrow, const char *wide, const char *code)
{
    return line("barcode %s,%s,%s,%s,%s,%s,%s,%s,%s", x, y, type, height, readable, rotation, narrow, wide, code);
}

int windowsfont(int x, int y, int fontheight, int rotation, int fontstyle, int fontunderline,
                const char *szFaceName, const char *content)
{
    return line("windowsfont %d,%d,%d,%d,%d,%d,%s,%s", x, y, fontheight, rotation, fontstyle, fontunderline, szFaceName, content);
}

int printlabel(const char *set, const char *copy) { return line("printlabel %s,%s", set, copy); }

int closeport(void)
{
    if (port != NULL) fclose(port);
    port = NULL;
    return 1;
}
