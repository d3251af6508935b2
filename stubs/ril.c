/* Stand-in for the phone's radio interface, ril.dll: answers with the serving cell read as
   "mcc mnc lac cellid" from the text file that DEEPCAST_CELL_FILE names. */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>

#define E_FAIL ((intptr_t)(int32_t)0x80004005)
#define RIL_RESULT_OK 1
#define RIL_RESULT_ERROR 3

typedef void (*RILRESULTCALLBACK)(uint32_t code, intptr_t cmd, const void *data, uint32_t size,
                                  uint32_t param);

static RILRESULTCALLBACK result_callback;
static uint32_t callback_param;

static FILE *open_cell_file(void) {
    const char *path = getenv("DEEPCAST_CELL_FILE");
    return path ? fopen(path, "r") : NULL;
}

intptr_t RIL_Initialize(uint32_t index, RILRESULTCALLBACK result, void *notify,
                        uint32_t classes, uint32_t param, intptr_t *handle) {
    result_callback = result;
    callback_param = param;
    *handle = 1;
    return 0;
}

/* Fails, with no reply, when there is no cell file; calls back with an error and no data when
   the file holds no cell, else with a 56-byte RILCELLTOWERINFO: size, params, then mcc, mnc,
   lac and cell id. */
intptr_t RIL_GetCellTowerInfo(intptr_t handle) {
    uint32_t info[14] = { sizeof info, 0x0f };
    FILE *file = open_cell_file();
    if (!file) return E_FAIL;
    int read = fscanf(file, "%u %u %u %u", &info[2], &info[3], &info[4], &info[5]);
    fclose(file);
    if (read != 4) result_callback(RIL_RESULT_ERROR, 1, NULL, 0, callback_param);
    else result_callback(RIL_RESULT_OK, 1, info, sizeof info, callback_param);
    return 1;
}

intptr_t RIL_Deinitialize(intptr_t handle) {
    result_callback = NULL;
    return 0;
}
