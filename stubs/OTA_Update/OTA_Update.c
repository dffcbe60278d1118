/* Stand-in for OTA_Update.dll, the Wi-Fi device's native update library, for running WiFiOTA on a
 * PC without the device. It reads its devices from Devices.txt in the current directory (one a line:
 * name;serial;firmware version;app version;chip id;MAC address;state) and plays an update on the
 * selected one, posting its news to the parent window as the real library does. */
#include <windows.h>
#include <objbase.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <wchar.h>

#define EXPORT __declspec(dllexport)
#define BRASATIA_MESSAGE 1025
#define DEV_CHANGE 1
#define DEV_PROGRESS_CHANGE 4
#define DEV_UPDATE_STATE_CHANGE 5
#define MAX_DEVICE_INFO 10

enum { ERROR_NO_FILE = 1, ERROR_NO_DEVICE = 2, ERROR_ABORTED = 3 };

typedef struct {
	wchar_t name[256], serial[256], firmware[256], app[64], chip[64], mac[64], key[7];
	UINT state;
} Device;

static Device devices[MAX_DEVICE_INFO];
static int deviceCount;
static int selected = -1;
static HWND parent;
static BOOL fileLoaded;
static wchar_t fileVersion[256];
static USHORT fileChecksum;
static UINT lastError;
static HANDLE worker;
static volatile LONG abortRequested;

static wchar_t *Duplicate(const wchar_t *s)
{
	size_t size = (wcslen(s) + 1) * sizeof(wchar_t);
	wchar_t *copy = CoTaskMemAlloc(size);
	if (copy)
		memcpy(copy, s, size);
	return copy;
}

static void Post(WPARAM wParam, LPARAM lParam)
{
	HWND hWnd = parent;
	if (hWnd)
		PostMessageW(hWnd, BRASATIA_MESSAGE, wParam, lParam);
}

static void Field(char **text, wchar_t *out, int size)
{
	char *end = strchr(*text, ';');
	if (end)
		*end = 0;
	MultiByteToWideChar(CP_UTF8, 0, *text, -1, out, size);
	out[size - 1] = 0;
	*text = end ? end + 1 : *text + strlen(*text);
}

/* Compares dot-separated version numbers, up to any '_'. */
static int CompareVersions(const wchar_t *a, const wchar_t *b)
{
	while ((*a && *a != L'_') || (*b && *b != L'_')) {
		unsigned long x = wcstoul(a, (wchar_t **)&a, 10), y = wcstoul(b, (wchar_t **)&b, 10);
		if (x != y)
			return x < y ? -1 : 1;
		if (*a && *a != L'_')
			a++;
		if (*b && *b != L'_')
			b++;
	}
	return 0;
}

static BOOL Step(WPARAM wParam, LPARAM lParam, DWORD wait)
{
	if (abortRequested)
		return FALSE;
	Post(wParam, lParam);
	Sleep(wait);
	return TRUE;
}

static DWORD WINAPI Update(LPVOID device)
{
	Device *d = device;
	int position;
	BOOL ok = Step(DEV_UPDATE_STATE_CHANGE, 12, 0) && Step(DEV_PROGRESS_CHANGE, -1, 500)
		&& Step(DEV_UPDATE_STATE_CHANGE, 2, 500) && Step(DEV_PROGRESS_CHANGE, -2, 0)
		&& Step(DEV_UPDATE_STATE_CHANGE, 3, 0);
	for (position = 0; ok && position <= 1000; position += 50)
		ok = Step(DEV_PROGRESS_CHANGE, position, 100);
	ok = ok && Step(DEV_UPDATE_STATE_CHANGE, 4, 300) && Step(DEV_UPDATE_STATE_CHANGE, 5, 300)
		&& Step(DEV_UPDATE_STATE_CHANGE, 10, 500) && !abortRequested;
	if (!ok) {
		lastError = ERROR_ABORTED;
		Post(DEV_UPDATE_STATE_CHANGE, 11);
		return 0;
	}
	wcscpy(d->firmware, fileVersion);
	Post(DEV_UPDATE_STATE_CHANGE, 1);
	Post(DEV_CHANGE, 0);
	return 0;
}

static void StopUpdate(void)
{
	if (!worker)
		return;
	InterlockedExchange(&abortRequested, 1);
	WaitForSingleObject(worker, INFINITE);
	CloseHandle(worker);
	worker = NULL;
}

EXPORT BOOL WINAPI OTAUpdate_Init(void)
{
	char line[1024];
	FILE *file = fopen("Devices.txt", "r");
	deviceCount = 0;
	selected = -1;
	if (!file)
		return FALSE;
	while (deviceCount < MAX_DEVICE_INFO && fgets(line, sizeof line, file)) {
		Device *d = &devices[deviceCount];
		char *text = line;
		size_t length;
		wchar_t state[16];
		line[strcspn(line, "\r\n")] = 0;
		if (!*line)
			continue;
		Field(&text, d->name, 256);
		Field(&text, d->serial, 256);
		Field(&text, d->firmware, 256);
		Field(&text, d->app, 64);
		Field(&text, d->chip, 64);
		Field(&text, d->mac, 64);
		Field(&text, state, 16);
		d->state = wcstoul(state, NULL, 10);
		length = wcslen(d->mac);
		wcscpy(d->key, d->mac + (length > 6 ? length - 6 : 0));
		deviceCount++;
	}
	fclose(file);
	return TRUE;
}

EXPORT BOOL WINAPI OTAUpdate_IsOzmoDriverInstalled(void)
{
	return TRUE;
}

EXPORT wchar_t *WINAPI OTAUpdate_GetDLLVersion(void)
{
	return Duplicate(L"1.0.0 (stand-in)");
}

EXPORT BOOL WINAPI OTAUpdate_Close(void)
{
	StopUpdate();
	return TRUE;
}

EXPORT BOOL OTAUpdate_SetParentWindow(HWND hWnd)
{
	parent = hWnd;
	Post(DEV_CHANGE, 0);
	return TRUE;
}

EXPORT BOOL OTAUpdate_GetDeviceListEx(int *iPDListCount, UINT *count, wchar_t *lpDeviceName, wchar_t *lpSerialNumber, wchar_t *lpFirmwareVersion, wchar_t *lpAppVersion, wchar_t *lpChipID, wchar_t *lpMacAddr, wchar_t *MacAddr, UINT *state)
{
	Device *d;
	if (*iPDListCount < 0 || *iPDListCount >= deviceCount)
		return FALSE;
	d = &devices[(*iPDListCount)++];
	(*count)++;
	wcscpy(lpDeviceName, d->name);
	wcscpy(lpSerialNumber, d->serial);
	wcscpy(lpFirmwareVersion, d->firmware);
	wcscpy(lpAppVersion, d->app);
	wcscpy(lpChipID, d->chip);
	wcscpy(lpMacAddr, d->mac);
	wcscpy(MacAddr, d->key);
	*state = d->state;
	return TRUE;
}

EXPORT BOOL OTAUpdate_SelectDeviceEx(const wchar_t *MacAddr)
{
	int i;
	for (i = 0; i < deviceCount; i++)
		if (wcscmp(devices[i].key, MacAddr) == 0) {
			selected = i;
			return TRUE;
		}
	return FALSE;
}

EXPORT BOOL OTAUpdate_LoadFile(const wchar_t *pszFileName)
{
	FILE *file = _wfopen(pszFileName, L"rb");
	int c, length = 0;
	BOOL inFirstLine = TRUE;
	fileLoaded = FALSE;
	fileVersion[0] = 0;
	fileChecksum = 0;
	if (!file)
		return FALSE;
	while ((c = fgetc(file)) != EOF) {
		fileChecksum += (USHORT)c;
		if (c == '\r' || c == '\n')
			inFirstLine = FALSE;
		else if (inFirstLine && length < 255)
			fileVersion[length++] = (wchar_t)c;
	}
	fileVersion[length] = 0;
	fclose(file);
	fileLoaded = TRUE;
	return TRUE;
}

EXPORT wchar_t *OTAUpdate_GetFileFirmwareVersion(void)
{
	return Duplicate(fileVersion);
}

EXPORT USHORT OTAUpdate_GetCalculatedChecksum(void)
{
	return fileChecksum;
}

EXPORT BOOL OTAUpdate_CheckVersion(void)
{
	return selected >= 0 && fileLoaded && CompareVersions(devices[selected].firmware, fileVersion) < 0;
}

EXPORT BOOL OTAUpdate_CheckMinimumVersionSupport(const wchar_t *szVersion)
{
	return selected >= 0 && CompareVersions(devices[selected].firmware, szVersion) >= 0;
}

EXPORT BOOL OTAUpdate_StartUpdate(void)
{
	if (!fileLoaded || selected < 0) {
		lastError = fileLoaded ? ERROR_NO_DEVICE : ERROR_NO_FILE;
		Post(DEV_UPDATE_STATE_CHANGE, 7);
		return FALSE;
	}
	StopUpdate();
	abortRequested = 0;
	lastError = 0;
	worker = CreateThread(NULL, 0, Update, &devices[selected], 0, NULL);
	return worker != NULL;
}

EXPORT BOOL OTAUpdate_AbortUpdate(BOOL pbRestoreBackup)
{
	InterlockedExchange(&abortRequested, 1);
	return TRUE;
}

EXPORT UINT OTAUpdate_GetLastError(void)
{
	return lastError;
}
