/*
 * Stand-in for the native runtime NefariusVirtualPadRuntime and its virtual bus driver, which exist
 * only on Windows. It is not the real runtime: no device reaches the operating system. It keeps a
 * bus of 15 ports in memory and exports the runtime entry points the library calls. The functions
 * prefixed VPadStub play the bus's other side for tests: the host reading input and sending
 * control requests, a game sending output reports and audio, the installer provisioning the
 * driver's licence block. It judges no licence and makes none. The library never calls them.
 * With VPAD_STUB_TRACE set, every input report a device keeps is printed to stderr as hex.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define VPAD_API_ERROR_NONE 0x20000000u
#define VPAD_API_ERROR_NO_MORE_DATA 0x20000001u
#define VPAD_API_ERROR_WIN_API 0xE0000001u
#define VPAD_API_ERROR_INVALID_PARAMETER 0xE0000005u
#define VPAD_API_ERROR_OUT_OF_MEMORY 0xE0000006u
#define VPAD_API_ERROR_BUFFER_TOO_SMALL 0xE0000008u
#define VPAD_API_ERROR_REQUEST_INTEGRITY_FAILURE 0xE0000011u

#define ERROR_NO_MORE_ITEMS 259
#define BUS_PORTS 15
#define INPUT_REPORT_SIZE 64
#define CONTROL_RESPONSES 8
#define AUDIO_CHUNK_SIZE 384

enum device_kind { DEVICE_FREE, DEVICE_DUALSHOCK4, DEVICE_DUALSENSE };

typedef void (*feedback_callback)(void *device, uint32_t error, uint32_t errorCode, int32_t unsubscribed,
                                  const uint8_t *buffer, uint32_t length, void *context);

/* The answer kept for control requests whose first six setup bytes (type, request, value, index) match. */
typedef struct {
    uint8_t setup[6];
    uint8_t *data;
    uint32_t length;
} control_response;

/* VIRTUAL_PAD_DS_AUDIO_OUT_MEM_HDR; the ring's Capacity bytes follow it. */
typedef struct {
    uint32_t ChunkSize, WritePos, ReadPos, Capacity, DataCount;
    uint64_t MinUrbCompletionDelayUs, MaxUrbCompletionDelayUs, MaxIsochPacketWriteWaitDelayUs;
} audio_out_header;

typedef struct {
    enum device_kind kind;
    uint8_t report[INPUT_REPORT_SIZE];
    feedback_callback feedback;
    void *context;
    control_response responses[CONTROL_RESPONSES];
    uint32_t response_count;
    audio_out_header *audio;
} device;

static device bus[BUS_PORTS];
static device *last_plugged;
static uint8_t *licence_block;
static uint32_t licence_block_length;

static device *lookup(void *handle, enum device_kind kind) {
    for (int port = 0; port < BUS_PORTS; port++)
        if (handle == &bus[port] && bus[port].kind == kind)
            return &bus[port];
    return NULL;
}

static uint32_t create(enum device_kind kind, void **handle) {
    for (int port = 0; port < BUS_PORTS; port++) {
        if (bus[port].kind != DEVICE_FREE)
            continue;
        bus[port].kind = kind;
        *handle = last_plugged = &bus[port];
        return VPAD_API_ERROR_NONE;
    }
    errno = ERROR_NO_MORE_ITEMS;
    return VPAD_API_ERROR_WIN_API;
}

static uint32_t destroy(void *handle, enum device_kind kind) {
    device *d = lookup(handle, kind);
    if (!d)
        return VPAD_API_ERROR_INVALID_PARAMETER;
    for (uint32_t i = 0; i < d->response_count; i++)
        free(d->responses[i].data);
    free(d->audio);
    memset(d, 0, sizeof *d);
    if (last_plugged == d)
        last_plugged = NULL;
    return VPAD_API_ERROR_NONE;
}

static uint32_t submit(void *handle, enum device_kind kind, const uint8_t *buffer, uint32_t length) {
    device *d = lookup(handle, kind);
    if (!d || !buffer || length != INPUT_REPORT_SIZE)
        return VPAD_API_ERROR_INVALID_PARAMETER;
    if (buffer[0] != 0x01)
        return VPAD_API_ERROR_REQUEST_INTEGRITY_FAILURE;
    memcpy(d->report, buffer, INPUT_REPORT_SIZE);
    if (getenv("VPAD_STUB_TRACE")) {
        fprintf(stderr, "vpad-stub: %s on port %d keeps report",
                kind == DEVICE_DUALSHOCK4 ? "DualShock 4" : "DualSense", (int)(d - bus) + 1);
        for (int i = 0; i < INPUT_REPORT_SIZE; i++)
            fprintf(stderr, " %02x", buffer[i]);
        fputc('\n', stderr);
    }
    return VPAD_API_ERROR_NONE;
}

static uint32_t feedback_register(void *handle, enum device_kind kind, feedback_callback feedback, void *context) {
    device *d = lookup(handle, kind);
    if (!d)
        return VPAD_API_ERROR_INVALID_PARAMETER;
    d->feedback = feedback;
    d->context = context;
    return VPAD_API_ERROR_NONE;
}

int VPadRuntimeMemoryAllocatorInit(void) { return 0; }

uint32_t VPadRuntimeLicenseDetailsBlockGet(uint8_t *buffer, uint32_t length) {
    if (!licence_block)
        return VPAD_API_ERROR_NO_MORE_DATA;
    if (!buffer || length < licence_block_length)
        return VPAD_API_ERROR_BUFFER_TOO_SMALL;
    memcpy(buffer, licence_block, licence_block_length);
    return VPAD_API_ERROR_NONE;
}

uint32_t VPadRuntimeDualShock4DeviceCreate(uint32_t subType, void **handle) {
    if (subType != 1 && subType != 2)
        return VPAD_API_ERROR_INVALID_PARAMETER;
    return create(DEVICE_DUALSHOCK4, handle);
}

uint32_t VPadRuntimeDualShock4DeviceDestroy(void *handle) { return destroy(handle, DEVICE_DUALSHOCK4); }

uint32_t VPadRuntimeDualShock4DeviceReportSubmit(void *handle, const uint8_t *buffer, uint32_t length) {
    return submit(handle, DEVICE_DUALSHOCK4, buffer, length);
}

uint32_t VPadRuntimeDualShock4DeviceFeedbackRegister(void *handle, feedback_callback feedback, void *context) {
    return feedback_register(handle, DEVICE_DUALSHOCK4, feedback, context);
}

uint32_t VPadRuntimeDualShock4DeviceFeedbackUnregister(void *handle) {
    return feedback_register(handle, DEVICE_DUALSHOCK4, NULL, NULL);
}

uint32_t VPadRuntimeDualSenseDeviceCreate(uint32_t subType, void **handle) {
    if (subType != 1)
        return VPAD_API_ERROR_INVALID_PARAMETER;
    return create(DEVICE_DUALSENSE, handle);
}

uint32_t VPadRuntimeDualSenseDeviceDestroy(void *handle) { return destroy(handle, DEVICE_DUALSENSE); }

uint32_t VPadRuntimeDualSenseDeviceReportSubmit(void *handle, const uint8_t *buffer, uint32_t length) {
    return submit(handle, DEVICE_DUALSENSE, buffer, length);
}

uint32_t VPadRuntimeDualSenseDeviceFeedbackRegister(void *handle, feedback_callback feedback, void *context) {
    return feedback_register(handle, DEVICE_DUALSENSE, feedback, context);
}

uint32_t VPadRuntimeDualSenseDeviceFeedbackUnregister(void *handle) {
    return feedback_register(handle, DEVICE_DUALSENSE, NULL, NULL);
}

uint32_t VPadRuntimeDualSenseDeviceControlRequestResponseSet(void *handle, const uint8_t setup[8],
                                                             const uint8_t *buffer, uint32_t length) {
    device *d = lookup(handle, DEVICE_DUALSENSE);
    if (!d || !setup || (!buffer && length))
        return VPAD_API_ERROR_INVALID_PARAMETER;
    uint32_t i = 0;
    while (i < d->response_count && memcmp(d->responses[i].setup, setup, 6) != 0)
        i++;
    if (i == CONTROL_RESPONSES)
        return VPAD_API_ERROR_OUT_OF_MEMORY;
    uint8_t *data = malloc(length ? length : 1);
    if (!data)
        return VPAD_API_ERROR_OUT_OF_MEMORY;
    if (length)
        memcpy(data, buffer, length);
    if (i == d->response_count)
        d->response_count++;
    else
        free(d->responses[i].data);
    memcpy(d->responses[i].setup, setup, 6);
    d->responses[i].data = data;
    d->responses[i].length = length;
    return VPAD_API_ERROR_NONE;
}

uint32_t VPadRuntimeDualSenseDeviceAudioOutMemoryMap(void *handle, uint32_t regionSize, audio_out_header **header) {
    device *d = lookup(handle, DEVICE_DUALSENSE);
    if (!d || !regionSize)
        return VPAD_API_ERROR_INVALID_PARAMETER;
    if (!d->audio) {
        d->audio = calloc(1, sizeof(audio_out_header) + regionSize);
        if (!d->audio)
            return VPAD_API_ERROR_OUT_OF_MEMORY;
        d->audio->ChunkSize = AUDIO_CHUNK_SIZE;
        d->audio->Capacity = regionSize;
    }
    *header = d->audio;
    return VPAD_API_ERROR_NONE;
}

/* Bus side: the host reads the current input report of the device plugged in last. Returns the bytes copied, or -1. */
int VPadStubInputReportGet(uint8_t *buffer, uint32_t length) {
    if (!last_plugged)
        return -1;
    uint32_t n = length < INPUT_REPORT_SIZE ? length : INPUT_REPORT_SIZE;
    memcpy(buffer, last_plugged->report, n);
    return (int)n;
}

/* Bus side: the host sends a control request to the device plugged in last; up to wLength bytes of the
   kept answer land in buffer. Returns the bytes copied, or -1 where the device has no answer (a stall). */
int VPadStubControlRequest(const uint8_t setup[8], uint8_t *buffer) {
    if (!last_plugged)
        return -1;
    uint32_t wLength = setup[6] | (uint32_t)setup[7] << 8;
    for (uint32_t i = 0; i < last_plugged->response_count; i++) {
        control_response *r = &last_plugged->responses[i];
        if (memcmp(r->setup, setup, 6) != 0)
            continue;
        uint32_t n = r->length < wLength ? r->length : wLength;
        memcpy(buffer, r->data, n);
        return (int)n;
    }
    return -1;
}

/* Bus side: a game sends an output report to the device plugged in last. Returns 0, or -1 where no one listens. */
int VPadStubOutputReportDeliver(const uint8_t *buffer, uint32_t length) {
    if (!last_plugged || !last_plugged->feedback)
        return -1;
    last_plugged->feedback(last_plugged, VPAD_API_ERROR_NONE, 0, 0, buffer, length, last_plugged->context);
    return 0;
}

/* Bus side: a game plays audio into the device plugged in last: the bytes go into its ring at WritePos,
   wrapping at Capacity; what does not fit is dropped. Returns the bytes written, or -1 where it has no ring. */
int VPadStubAudioOutWrite(const uint8_t *data, uint32_t length) {
    audio_out_header *h = last_plugged ? last_plugged->audio : NULL;
    if (!h)
        return -1;
    uint8_t *ring = (uint8_t *)(h + 1);
    uint32_t n = h->Capacity - h->DataCount < length ? h->Capacity - h->DataCount : length;
    for (uint32_t i = 0; i < n; i++) {
        ring[h->WritePos] = data[i];
        h->WritePos = (h->WritePos + 1) % h->Capacity;
    }
    __atomic_fetch_add(&h->DataCount, n, __ATOMIC_SEQ_CST); /* the reader consumes concurrently */
    return (int)n;
}

/* Bus side: the installer provisions the licence block the driver hands out as it is; a length of 0 removes it. */
void VPadStubLicenseProvision(const uint8_t *block, uint32_t length) {
    free(licence_block);
    licence_block = NULL;
    licence_block_length = 0;
    if (!length || !(licence_block = malloc(length)))
        return;
    memcpy(licence_block, block, length);
    licence_block_length = length;
}
