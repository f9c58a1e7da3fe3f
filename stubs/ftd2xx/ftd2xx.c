/*
 * Stand-in for FTDI's D2XX driver (FTD2XX.dll, on Linux libftd2xx.so) together with the ESPA module behind it.
 * It is not the driver and not the module's firmware: it offers the FT_* functions that USBCS/FTDIWrapper.cs
 * imports (with the argument types declared there) and simulates one module on the USB bus.
 *
 * The module answers the Intel-HEX protocol of IntelHexCodec: ':' frames of hex digits with checksum, ended by CR;
 * "ACK CR" for a good frame, "NAK code CR" for a bad one (code 1: checksum/length, 2: not hex). A read (READ,
 * READPTRNEW, READVERSION) is answered by its data as records of up to 64 bytes, each sent after the host's ACK of
 * the one before, and then an EOF record. Memory: FLASH (1 MByte, erased = 0xFF), the only selector MEMSEL takes;
 * BADR sets the upper address word of WRITE, CLEAR erases the 4 KByte flash page of an address.
 * The firmware's T_Version lies at FLASH 0x80028, the KDF at FLASH 0xC0000 (at most 128 KByte), its length at
 * FLASH 0xBF000 (4 bytes, erased by DELETE_KD_POINTER, set at the cold start (JUMP) to the extent written since).
 *
 * Environment (read when the library is first used):
 *   ESPA_MODULE_SERIAL       USB serial number       (default "EM000001")
 *   ESPA_MODULE_DESCRIPTION  USB description         (default "ADP-ESPA")
 *   ESPA_MODULE_FIRMWARE     firmware name, its second part (after '_') names the panel protocol
 *                                                    (default "ADP-ESPA_ESSER")
 *   ESPA_MODULE_MEMORY       optional file holding the FLASH image; what is written goes through to it
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { FT_OK, FT_INVALID_HANDLE, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED, FT_IO_ERROR };

#define FT_LIST_NUMBER_ONLY 0x80000000u
#define FT_LIST_BY_INDEX 0x40000000u
#define FT_OPEN_BY_SERIAL_NUMBER 1u
#define FT_OPEN_BY_DESCRIPTION 2u

#define FLASH_SIZE 0x100000u
#define PAGE_SIZE 0x1000u
#define VERSION_ADR 0x80028u
#define PTR_ADR 0xBF000u
#define KDF_ADR 0xC0000u
#define KDF_MAX_KB 128u
#define MEM_FLASH 0x05
#define RECORD_LEN 64

#define ACK 0x06
#define NAK 0x15
#define CR 0x0D
#define NAK_DATA_ERROR 0x01
#define NAK_INVALID_ENCODING 0x02

static pthread_mutex_t m_lock = PTHREAD_MUTEX_INITIALIZER;
static int m_initialized, m_open;
static const char *m_serial, *m_description, *m_firmware;
static uint8_t m_flash[FLASH_SIZE];
static FILE *m_memoryFile;
/* the handle is a pointer, as FT_HANDLE in the driver */
static char m_handle;
#define HANDLE ((void *)&m_handle)

/* module state */
static uint16_t m_badr;
static uint32_t m_kdfEnd;
static char m_frame[600];
static int m_frameLen, m_inFrame;
static uint8_t *m_readData;
static uint32_t m_readLen, m_readPos;
static int m_reading;

/* bytes waiting for the host */
static uint8_t m_out[0x10000];
static uint32_t m_outLen;

static const char *env(const char *_name, const char *_default)
{
	const char *value = getenv(_name);
	return value && *value ? value : _default;
}

static void store_flash(uint32_t _adr, const uint8_t *_data, uint32_t _len)
{
	memcpy(m_flash + _adr, _data, _len);
	if (m_memoryFile) {
		fseek(m_memoryFile, _adr, SEEK_SET);
		fwrite(_data, 1, _len, m_memoryFile);
		fflush(m_memoryFile);
	}
}

static void erase_flash(uint32_t _adr, uint32_t _len)
{
	uint8_t erased[PAGE_SIZE];
	memset(erased, 0xFF, sizeof erased);
	store_flash(_adr, erased, _len);
}

static void init_module(void)
{
	uint8_t version[46];
	if (m_initialized)
		return;
	m_initialized = 1;
	m_serial = env("ESPA_MODULE_SERIAL", "EM000001");
	m_description = env("ESPA_MODULE_DESCRIPTION", "ADP-ESPA");
	m_firmware = env("ESPA_MODULE_FIRMWARE", "ADP-ESPA_ESSER");
	memset(m_flash, 0xFF, FLASH_SIZE);
	const char *path = getenv("ESPA_MODULE_MEMORY");
	if (path && *path) {
		m_memoryFile = fopen(path, "r+b");
		if (m_memoryFile)
			fread(m_flash, 1, FLASH_SIZE, m_memoryFile);
		else if ((m_memoryFile = fopen(path, "w+b")))
			fwrite(m_flash, 1, FLASH_SIZE, m_memoryFile);
	}
	/* T_Version: nummer[4], name[21], date[21] */
	memset(version, 0, sizeof version);
	version[0] = 2; version[1] = 4; version[2] = 0; version[3] = 7;
	strncpy((char *)version + 4, m_firmware, 20);
	strcpy((char *)version + 25, "14.03.2024");
	store_flash(VERSION_ADR, version, sizeof version);
}

static uint32_t kdf_length(void)
{
	uint32_t len;
	memcpy(&len, m_flash + PTR_ADR, 4);
	return len == 0xFFFFFFFFu ? 0 : len;
}

static void put_out(const uint8_t *_data, int _len)
{
	if (m_outLen + _len <= sizeof m_out) {
		memcpy(m_out + m_outLen, _data, _len);
		m_outLen += _len;
	}
}

static void send_ack(void)
{
	uint8_t ack[2] = { ACK, CR };
	put_out(ack, 2);
}

static void send_nak(uint8_t _code)
{
	uint8_t nak[3] = { NAK, _code, CR };
	put_out(nak, 3);
}

static void send_record(uint16_t _adr, uint8_t _type, const uint8_t *_data, int _len)
{
	static const char hex[] = "0123456789ABCDEF";
	uint8_t bytes[5 + RECORD_LEN], sum = 0;
	uint8_t record[1 + 2 * (5 + RECORD_LEN) + 1];
	int i, n = 0;
	bytes[0] = (uint8_t)_len;
	bytes[1] = (uint8_t)(_adr >> 8);
	bytes[2] = (uint8_t)_adr;
	bytes[3] = _type;
	memcpy(bytes + 4, _data, _len);
	for (i = 0; i < 4 + _len; i++)
		sum += bytes[i];
	bytes[4 + _len] = (uint8_t)(0 - sum);
	record[n++] = ':';
	for (i = 0; i < 5 + _len; i++) {
		record[n++] = hex[bytes[i] >> 4];
		record[n++] = hex[bytes[i] & 0x0F];
	}
	record[n++] = CR;
	put_out(record, n);
}

/* sends the next record of the running read, the EOF record after the last one */
static void send_next(void)
{
	if (m_readPos < m_readLen) {
		int len = m_readLen - m_readPos < RECORD_LEN ? (int)(m_readLen - m_readPos) : RECORD_LEN;
		send_record((uint16_t)m_readPos, 0x00, m_readData + m_readPos, len);
		m_readPos += len;
	} else {
		send_record(0, 0x01, NULL, 0);
		m_reading = 0;
	}
}

static void start_read(const uint8_t *_data, uint32_t _len)
{
	free(m_readData);
	m_readData = malloc(_len ? _len : 1);
	memcpy(m_readData, _data, _len);
	m_readLen = _len;
	m_readPos = 0;
	m_reading = 1;
	send_ack();
	send_next();
}

static uint32_t be32(const uint8_t *_p)
{
	return (uint32_t)_p[0] << 24 | (uint32_t)_p[1] << 16 | (uint32_t)_p[2] << 8 | _p[3];
}

static int in_flash(uint32_t _adr, uint32_t _len)
{
	return _adr <= FLASH_SIZE && _len <= FLASH_SIZE - _adr;
}

static void execute(uint16_t _adr, uint8_t _type, const uint8_t *_data, int _len)
{
	switch (_type) {
	case 0x00: { /* WRITE */
		uint32_t adr = (uint32_t)m_badr << 16 | _adr;
		if (!in_flash(adr, _len)) {
			send_nak(NAK_DATA_ERROR);
			return;
		}
		store_flash(adr, _data, _len);
		if (adr >= KDF_ADR && adr + _len <= KDF_ADR + KDF_MAX_KB * 1024 && adr + _len - KDF_ADR > m_kdfEnd)
			m_kdfEnd = adr + _len - KDF_ADR;
		send_ack();
		return;
	}
	case 0x02: { /* READ: address and length, both big endian */
		if (_len != 8 || !in_flash(be32(_data), be32(_data + 4))) {
			send_nak(NAK_DATA_ERROR);
			return;
		}
		start_read(m_flash + be32(_data), be32(_data + 4));
		return;
	}
	case 0x03: /* MEMSEL: selector in the low address byte */
		if ((uint8_t)_adr != MEM_FLASH) {
			send_nak(NAK_DATA_ERROR);
			return;
		}
		send_ack();
		return;
	case 0x07: /* BADR: upper address word, big endian */
		if (_len != 2) {
			send_nak(NAK_DATA_ERROR);
			return;
		}
		m_badr = (uint16_t)(_data[0] << 8 | _data[1]);
		send_ack();
		return;
	case 0x0A: { /* CLEAR: page of the address (big endian) */
		uint32_t page = _len == 4 ? be32(_data) & ~(PAGE_SIZE - 1) : FLASH_SIZE;
		if ((uint8_t)_adr != MEM_FLASH || page >= FLASH_SIZE) {
			send_nak(NAK_DATA_ERROR);
			return;
		}
		erase_flash(page, PAGE_SIZE);
		send_ack();
		return;
	}
	case 0x0B: /* JUMP: cold start, takes the KDF written since DELETE_KD_POINTER */
		send_ack();
		if (kdf_length() == 0 && m_kdfEnd > 0)
			store_flash(PTR_ADR, (const uint8_t *)&m_kdfEnd, 4);
		m_badr = 0;
		m_kdfEnd = 0;
		return;
	case 0x33: { /* READPTRNEW: PointerList */
#pragma pack(push, 1)
		struct {
			uint8_t PVersion[4], Device[4], AVersion[4];
			uint16_t KDHeaderLen;
			uint8_t KDWriteSel;
			uint32_t KDWriteAdr;
			uint8_t KDReadSel;
			uint32_t KDReadAdr;
			uint8_t ZDReadSel;
			uint32_t ZDReadAdr;
			uint8_t KDMaxLenType;
			uint16_t KDMaxLen;
			uint32_t KDFLen;
		} ptr;
#pragma pack(pop)
		memset(&ptr, 0, sizeof ptr);
		memcpy(ptr.PVersion, m_flash + VERSION_ADR, 4);
		ptr.Device[1] = 0x26; /* ADP-ESPA */
		ptr.AVersion[0] = 1;
		ptr.AVersion[1] = 1;
		ptr.KDHeaderLen = 259;
		ptr.KDWriteSel = MEM_FLASH;
		ptr.KDWriteAdr = KDF_ADR;
		ptr.KDReadSel = MEM_FLASH;
		ptr.KDReadAdr = KDF_ADR;
		ptr.KDMaxLenType = 1; /* KByte */
		ptr.KDMaxLen = KDF_MAX_KB;
		ptr.KDFLen = kdf_length();
		start_read((const uint8_t *)&ptr, sizeof ptr);
		return;
	}
	case 0x45: { /* READVERSION: BiosInfo, bootloader version and hardware */
		uint8_t bios[8] = { 1, 2, 0, 0, 0x00, 0x26, 0x00, 0x00 };
		start_read(bios, sizeof bios);
		return;
	}
	case 0xF5: /* DELETE_KD_POINTER */
		erase_flash(PTR_ADR, 4);
		m_kdfEnd = 0;
		send_ack();
		return;
	case 0x05: /* EOC */
	case 0x06: /* SOC */
		send_ack();
		return;
	default:
		send_nak(NAK_DATA_ERROR);
		return;
	}
}

static int hexval(char _c)
{
	if (_c >= '0' && _c <= '9') return _c - '0';
	if (_c >= 'A' && _c <= 'F') return _c - 'A' + 10;
	if (_c >= 'a' && _c <= 'f') return _c - 'a' + 10;
	return -1;
}

/* a whole frame between start code and CR */
static void frame_received(void)
{
	uint8_t bytes[sizeof m_frame / 2];
	uint8_t sum = 0;
	int i, n = (m_frameLen - 1) / 2;
	for (i = 1; i < m_frameLen; i++) {
		if (hexval(m_frame[i]) < 0) {
			send_nak(NAK_INVALID_ENCODING);
			return;
		}
	}
	if ((m_frameLen - 1) % 2 != 0 || n < 5) {
		send_nak(NAK_INVALID_ENCODING);
		return;
	}
	for (i = 0; i < n; i++) {
		bytes[i] = (uint8_t)(hexval(m_frame[1 + 2 * i]) << 4 | hexval(m_frame[2 + 2 * i]));
		sum += bytes[i];
	}
	if (bytes[0] != n - 5 || sum != 0) {
		send_nak(NAK_DATA_ERROR);
		return;
	}
	m_reading = 0;
	execute((uint16_t)(bytes[1] << 8 | bytes[2]), bytes[3], bytes + 4, bytes[0]);
}

/* the module's receiver: every byte the host writes */
static void receive(uint8_t _b)
{
	if (_b == ':') {
		m_inFrame = 1;
		m_frame[0] = (char)_b;
		m_frameLen = 1;
	} else if (m_inFrame) {
		if (_b == CR) {
			m_inFrame = 0;
			frame_received();
		} else if (m_frameLen < (int)sizeof m_frame) {
			m_frame[m_frameLen++] = (char)_b;
		} else {
			m_inFrame = 0;
			send_nak(NAK_INVALID_ENCODING);
		}
	} else if (_b == ACK && m_reading) {
		send_next();
	}
}

static void reset_module(void)
{
	m_inFrame = m_reading = 0;
	m_outLen = 0;
}

static int begin(void *_handle)
{
	pthread_mutex_lock(&m_lock);
	init_module();
	if (_handle != HANDLE || !m_open) {
		pthread_mutex_unlock(&m_lock);
		return 0;
	}
	return 1;
}

static int end(int _status)
{
	pthread_mutex_unlock(&m_lock);
	return _status;
}

int FT_ListDevices(void *pvArg1, void *pvArg2, uint32_t dwFlags)
{
	pthread_mutex_lock(&m_lock);
	init_module();
	if (dwFlags & FT_LIST_NUMBER_ONLY) {
		*(uint32_t *)pvArg1 = 1;
		return end(FT_OK);
	}
	if ((dwFlags & FT_LIST_BY_INDEX) && (uint32_t)(uintptr_t)pvArg1 == 0) {
		const char *text = (dwFlags & FT_OPEN_BY_DESCRIPTION) ? m_description : m_serial;
		strncpy((char *)pvArg2, text, 63);
		((char *)pvArg2)[63] = 0;
		return end(FT_OK);
	}
	return end(FT_DEVICE_NOT_FOUND);
}

static int open_module(void **ftHandle)
{
	if (m_open)
		return end(FT_DEVICE_NOT_OPENED);
	m_open = 1;
	reset_module();
	*ftHandle = HANDLE;
	return end(FT_OK);
}

int FT_Open(uint32_t uiPort, void **ftHandle)
{
	pthread_mutex_lock(&m_lock);
	init_module();
	if (uiPort != 0)
		return end(FT_DEVICE_NOT_FOUND);
	return open_module(ftHandle);
}

int FT_OpenEx(void *pvArg1, uint32_t dwFlags, void **ftHandle)
{
	pthread_mutex_lock(&m_lock);
	init_module();
	if (!(((dwFlags & FT_OPEN_BY_SERIAL_NUMBER) && strcmp((const char *)pvArg1, m_serial) == 0) ||
	      ((dwFlags & FT_OPEN_BY_DESCRIPTION) && strcmp((const char *)pvArg1, m_description) == 0)))
		return end(FT_DEVICE_NOT_FOUND);
	return open_module(ftHandle);
}

int FT_Close(void *ftHandle)
{
	if (!begin(ftHandle))
		return FT_INVALID_HANDLE;
	m_open = 0;
	reset_module();
	return end(FT_OK);
}

int FT_Write(void *ftHandle, const uint8_t *lpBuffer, uint32_t dwBytesToWrite, uint32_t *lpdwBytesWritten)
{
	uint32_t i;
	if (!begin(ftHandle))
		return FT_INVALID_HANDLE;
	for (i = 0; i < dwBytesToWrite; i++)
		receive(lpBuffer[i]);
	*lpdwBytesWritten = dwBytesToWrite;
	return end(FT_OK);
}

int FT_Read(void *ftHandle, uint8_t *lpBuffer, uint32_t dwBytesToRead, uint32_t *lpdwBytesReturned)
{
	uint32_t n;
	if (!begin(ftHandle))
		return FT_INVALID_HANDLE;
	n = dwBytesToRead < m_outLen ? dwBytesToRead : m_outLen;
	memcpy(lpBuffer, m_out, n);
	memmove(m_out, m_out + n, m_outLen - n);
	m_outLen -= n;
	*lpdwBytesReturned = n;
	return end(FT_OK);
}

int FT_GetQueueStatus(void *ftHandle, uint32_t *lpdwAmountInRxQueue)
{
	if (!begin(ftHandle))
		return FT_INVALID_HANDLE;
	*lpdwAmountInRxQueue = m_outLen;
	return end(FT_OK);
}

int FT_GetStatus(void *ftHandle, uint32_t *lpdwAmountInRxQueue, uint32_t *lpdwAmountInTxQueue, uint32_t *lpdwEventStatus)
{
	if (!begin(ftHandle))
		return FT_INVALID_HANDLE;
	*lpdwAmountInRxQueue = m_outLen;
	*lpdwAmountInTxQueue = 0;
	*lpdwEventStatus = 0;
	return end(FT_OK);
}

int FT_Purge(void *ftHandle, uint32_t dwMask)
{
	if (!begin(ftHandle))
		return FT_INVALID_HANDLE;
	if (dwMask & 1)
		m_outLen = 0;
	return end(FT_OK);
}

int FT_GetModemStatus(void *ftHandle, uint32_t *lpdwModemStatus)
{
	if (!begin(ftHandle))
		return FT_INVALID_HANDLE;
	*lpdwModemStatus = 0;
	return end(FT_OK);
}

int FT_GetLatencyTimer(void *ftHandle, uint8_t *pucTimer)
{
	if (!begin(ftHandle))
		return FT_INVALID_HANDLE;
	*pucTimer = 2;
	return end(FT_OK);
}

int FT_GetBitMode(void *ftHandle, uint8_t *pucMode)
{
	if (!begin(ftHandle))
		return FT_INVALID_HANDLE;
	*pucMode = 0;
	return end(FT_OK);
}

/* the remaining functions accept their arguments; the event handle of FT_SetEventNotification is not signalled,
   FtdiUsbStream finds the answers through FT_GetQueueStatus */
#define ACCEPT(_name, ...) int _name(void *ftHandle, ##__VA_ARGS__) { if (!begin(ftHandle)) return FT_INVALID_HANDLE; return end(FT_OK); }
ACCEPT(FT_SetBaudRate, uint32_t dwBaudRate)
ACCEPT(FT_SetDataCharacteristics, uint8_t uWordLength, uint8_t uStopBits, uint8_t uParity)
ACCEPT(FT_SetFlowControl, uint16_t usFlowControl, uint8_t uXon, uint8_t uXoff)
ACCEPT(FT_SetDtr)
ACCEPT(FT_ClrDtr)
ACCEPT(FT_SetRts)
ACCEPT(FT_ClrRts)
ACCEPT(FT_SetChars, uint8_t uEventCh, uint8_t uEventChEn, uint8_t uErrorCh, uint8_t uErrorChEn)
ACCEPT(FT_SetTimeouts, uint32_t dwReadTimeout, uint32_t dwWriteTimeout)
ACCEPT(FT_SetBreakOn)
ACCEPT(FT_SetBreakOff)
ACCEPT(FT_SetEventNotification, uint32_t dwEventMask, void *pvArg)
ACCEPT(FT_ResetDevice)
ACCEPT(FT_SetDivisor, uint16_t usDivisor)
ACCEPT(FT_SetLatencyTimer, uint8_t ucTimer)
ACCEPT(FT_SetBitMode, uint8_t ucMask, uint8_t ucEnable)
ACCEPT(FT_SetUSBParameters, uint32_t dwInTransferSize, uint32_t dwOutTransferSize)
ACCEPT(FT_ResetPort)
