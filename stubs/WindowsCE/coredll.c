/*
 * Stand-in for the Windows CE registry calls of coredll.dll that CERegister makes:
 * RegCreateKeyEx, RegOpenKeyEx, RegSetValueEx, RegQueryValueEx and RegCloseKey.
 * A key is a folder and a value a file (its type in the first byte, then its bytes), under
 * $WELVAVAN_REGISTRO, or else ~/.welvavan-registro, so values outlast the program.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_MORE_DATA 234
#define MAX_CHAVES 64

static char *chaves[MAX_CHAVES];

/* Folder of a root key (0x80000000 and up) or of an open key's handle, plus the subkey. */
static int caminho(uint32_t hKey, const char *sub, char *dest, size_t tam)
{
	char base[1024];
	const char *dir = getenv("WELVAVAN_REGISTRO");
	if (hKey >= 0x80000000u) {
		if (dir)
			snprintf(base, sizeof base, "%s/%08x", dir, hKey);
		else
			snprintf(base, sizeof base, "%s/.welvavan-registro/%08x", getenv("HOME"), hKey);
	} else if (hKey > 0 && hKey <= MAX_CHAVES && chaves[hKey - 1]) {
		snprintf(base, sizeof base, "%s", chaves[hKey - 1]);
	} else {
		return -1;
	}
	snprintf(dest, tam, "%s/%s", base, sub ? sub : "");
	for (char *c = dest + strlen(base); *c; c++)
		if (*c == '\\')
			*c = '/';
	return 0;
}

static uint32_t abre(const char *dir)
{
	for (int i = 0; i < MAX_CHAVES; i++)
		if (!chaves[i]) {
			chaves[i] = strdup(dir);
			return i + 1;
		}
	return 0;
}

int RegCreateKeyEx(uint32_t hKey, const char *lpSubKey, uint32_t Reserved, const char *lpClass, uint32_t dwOptions,
	uint32_t samDesired, uint32_t lpSecurityAttributes, uint32_t *phkResult, uint32_t *lpdwDisposition)
{
	char dir[2048];
	struct stat st;
	if (caminho(hKey, lpSubKey, dir, sizeof dir))
		return ERROR_FILE_NOT_FOUND;
	*lpdwDisposition = stat(dir, &st) == 0 ? 2 : 1;
	for (char *c = dir + 1; ; c++)
		if (*c == '/' || *c == 0) {
			char fim = *c;
			*c = 0;
			if (mkdir(dir, 0700) && errno != EEXIST)
				return errno;
			if (!(*c = fim))
				break;
		}
	*phkResult = abre(dir);
	return *phkResult ? 0 : ERROR_MORE_DATA;
}

int RegOpenKeyEx(uint32_t hKey, const char *lpSubKey, uint32_t ulOptions, uint32_t samDesired, uint32_t *phkResult)
{
	char dir[2048];
	struct stat st;
	if (caminho(hKey, lpSubKey, dir, sizeof dir) || stat(dir, &st) || !S_ISDIR(st.st_mode))
		return ERROR_FILE_NOT_FOUND;
	*phkResult = abre(dir);
	return *phkResult ? 0 : ERROR_MORE_DATA;
}

int RegCloseKey(uint32_t hKey)
{
	if (hKey == 0 || hKey > MAX_CHAVES || !chaves[hKey - 1])
		return ERROR_FILE_NOT_FOUND;
	free(chaves[hKey - 1]);
	chaves[hKey - 1] = NULL;
	return 0;
}

int RegSetValueEx(uint32_t hKey, const char *lpValueName, int Reserved, int dwType, const uint8_t *lpData, int cbData)
{
	char arq[2048];
	FILE *f;
	if (caminho(hKey, lpValueName, arq, sizeof arq) || !(f = fopen(arq, "wb")))
		return ERROR_FILE_NOT_FOUND;
	fputc(dwType, f);
	fwrite(lpData, 1, cbData, f);
	fclose(f);
	return 0;
}

/* Without a buffer, reports the type and the byte count; with one, copies the bytes. */
int RegQueryValueEx(uint32_t hKey, const char *lpValueName, uint32_t lpReserved, uint32_t *lpType, uint8_t *lpData,
	uint32_t *lpcbData)
{
	char arq[2048];
	uint8_t dados[4096];
	FILE *f;
	size_t n;
	if (caminho(hKey, lpValueName, arq, sizeof arq) || !(f = fopen(arq, "rb")))
		return ERROR_FILE_NOT_FOUND;
	*lpType = fgetc(f);
	n = fread(dados, 1, sizeof dados, f);
	fclose(f);
	if (lpData) {
		if (*lpcbData < n) {
			*lpcbData = n;
			return ERROR_MORE_DATA;
		}
		memcpy(lpData, dados, n);
	}
	*lpcbData = n;
	return 0;
}
