/*
 * Stand-in for the scanner's driver ScanDll.dll, loaded by Mono as libScanDll.so. The paper feed
 * is the folder named by SCAN_FEEDER: a sheet is NAME_F.bmp, .jpg or .tif (front) with an
 * optional NAME_R.* (rear), fed in name order. Codes are read off the images by zbarimg.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef void (*SCAN_INFO_CALLBACK)(int nPos, const char *pInfo);
typedef void (*SCAN_FINISH_CALLBACK)(int nFlag);

typedef struct
{
    void *PicBuffer;
    int lPicSize;
    int iPicType;
} ImageDataAndInfo;

unsigned int GetPrivateProfileIntA(const char *section, const char *key, int fallback, const char *path);

/* Indexed by picture type: 0 bmp, 1 jpg, 2 tif. */
static const char *extensions[] = { "bmp", "jpg", "tif" };

static char ini_path[4096];
static SCAN_INFO_CALLBACK on_info;
static SCAN_FINISH_CALLBACK on_finish;
static int decode_type;
static int page_limit;
static volatile int scanning, aborted;
/* The current sheet's front and rear: file, bytes and picture type; "" for a missing side. */
static char sheet_files[2][4096];
static ImageDataAndInfo sheet_images[2];
static char decoded[4096];

int SetIniFilePath(const char *path)
{
    snprintf(ini_path, sizeof ini_path, "%s", path);
    return 1;
}

int OpenScanner(SCAN_INFO_CALLBACK info, SCAN_FINISH_CALLBACK finish)
{
    const char *feeder = getenv("SCAN_FEEDER");
    struct stat status;
    if (feeder == NULL || stat(feeder, &status) != 0 || !S_ISDIR(status.st_mode))
        return 0;
    on_info = info;
    on_finish = finish;
    decode_type = GetPrivateProfileIntA("Decode", "DecodeType", 0, ini_path);
    return 1;
}

int CloseScanner(void)
{
    on_info = NULL;
    on_finish = NULL;
    return 1;
}

static int is_front(const struct dirent *entry)
{
    const char *side = strrchr(entry->d_name, '_');
    if (side == NULL || strncmp(side, "_F.", 3) != 0)
        return 0;
    for (int type = 0; type < 3; type++)
    {
        if (strcmp(side + 3, extensions[type]) == 0)
            return 1;
    }
    return 0;
}

/* Reads side (0 front, 1 rear) of the sheet NAME from the feeder; size 0 when it is missing. */
static void load_side(const char *feeder, const char *name, int side)
{
    ImageDataAndInfo *image = &sheet_images[side];
    image->lPicSize = 0;
    for (int type = 0; type < 3; type++)
    {
        snprintf(sheet_files[side], sizeof sheet_files[side], "%s/%s_%c.%s", feeder, name, "FR"[side], extensions[type]);
        FILE *file = fopen(sheet_files[side], "rb");
        if (file == NULL)
            continue;
        fseek(file, 0, SEEK_END);
        image->lPicSize = ftell(file);
        image->iPicType = type;
        image->PicBuffer = malloc(image->lPicSize);
        rewind(file);
        image->lPicSize = fread(image->PicBuffer, 1, image->lPicSize, file);
        fclose(file);
        return;
    }
    sheet_files[side][0] = '\0';
}

static void *feed(void *unused)
{
    (void)unused;
    SCAN_INFO_CALLBACK info = on_info;
    SCAN_FINISH_CALLBACK finish = on_finish;
    const char *feeder = getenv("SCAN_FEEDER");
    struct dirent **fronts;
    int count = scandir(feeder, &fronts, is_front, alphasort);
    for (int sheet = 0; sheet < count; sheet++)
    {
        if (!aborted && (page_limit <= 0 || sheet < page_limit))
        {
            char name[1024], status[1100];
            snprintf(name, sizeof name, "%.*s", (int)(strrchr(fronts[sheet]->d_name, '_') - fronts[sheet]->d_name), fronts[sheet]->d_name);
            snprintf(status, sizeof status, "Scanning sheet %d: %s", sheet + 1, name);
            info(sheet + 1, status);
            load_side(feeder, name, 0);
            load_side(feeder, name, 1);
            finish(1);
            for (int side = 0; side < 2; side++)
            {
                if (sheet_images[side].lPicSize > 0)
                    free(sheet_images[side].PicBuffer);
            }
        }
        free(fronts[sheet]);
    }
    if (count >= 0)
        free(fronts);
    scanning = 0;
    finish(2);
    return NULL;
}

int StartScan(int iPageNum)
{
    pthread_t thread;
    if (on_finish == NULL || scanning)
        return 0;
    scanning = 1;
    aborted = 0;
    page_limit = iPageNum;
    if (pthread_create(&thread, NULL, feed, NULL) != 0)
    {
        scanning = 0;
        return 0;
    }
    pthread_detach(thread);
    return 1;
}

int AbortScan(void)
{
    if (!scanning)
        return 0;
    aborted = 1;
    return 1;
}

int GetImages(ImageDataAndInfo *PicFront, ImageDataAndInfo *PicRear)
{
    *PicFront = sheet_images[0];
    *PicRear = sheet_images[1];
    return 1;
}

/* Decodes the current sheet's images: DecodeType 1 reads 1D barcodes only, 2 QR codes only. */
int GetDecode(char **DecodeResult, int *DecodeLength, int *DecodeType)
{
    if (decode_type == 0)
        return 0;
    char command[9000];
    snprintf(command, sizeof command, "zbarimg --quiet --raw --nodbus %s '%s' '%s' 2>/dev/null",
        decode_type == 1 ? "-Sqrcode.disable -Ssqcode.disable" : "-Sdisable -Sqrcode.enable",
        sheet_files[0], sheet_files[1]);
    FILE *zbarimg = popen(command, "r");
    if (zbarimg == NULL)
        return 0;
    if (fgets(decoded, sizeof decoded, zbarimg) == NULL)
        decoded[0] = '\0';
    pclose(zbarimg);
    decoded[strcspn(decoded, "\n")] = '\0';
    if (decoded[0] == '\0')
        return 0;
    *DecodeResult = decoded;
    *DecodeLength = strlen(decoded);
    *DecodeType = decode_type;
    return 1;
}
