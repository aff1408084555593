/*
 * Stand-in for the device's SIM access in CellCore.dll. The SIM's IMSI is the digits in the
 * environment variable SIM_IMSI; without it there is no SIM and SimInitialize fails. The IMSI
 * record (file 0x6F07) is as on a SIM: a length byte, then the parity nibble and the digits as
 * BCD, low nibble first, padded with 0xF.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SIM_E_NOSIM 0x8880002Bu
#define SIM_E_NOTFOUND 0x88800030u
#define EF_IMSI 0x6F07

uint32_t SimInitialize(uint32_t flags, void *callback, uint32_t param, void **sim)
{
	const char *imsi = getenv("SIM_IMSI");
	if (!imsi || !*imsi)
		return SIM_E_NOSIM;
	*sim = (void *)imsi;
	return 0;
}

uint32_t SimReadRecord(void *sim, uint32_t address, uint32_t recordType, uint32_t index, uint8_t *data, uint32_t size, uint32_t *read)
{
	const char *imsi = sim;
	uint8_t record[256];
	size_t digits = strlen(imsi), i, length;
	if (address != EF_IMSI || digits > 2 * sizeof record - 4)
		return SIM_E_NOTFOUND;
	length = (digits + 2) / 2;
	memset(record, 0xFF, sizeof record);
	record[0] = (uint8_t)length;
	/* nibble 0 is the parity (9: odd number of digits, 1: even), nibble k the k-th digit */
	record[1] = (uint8_t)(0xF0 | (digits % 2 ? 9 : 1));
	for (i = 0; i < digits; i++) {
		size_t nibble = i + 1;
		uint8_t *b = &record[1 + nibble / 2];
		*b = nibble % 2 ? (uint8_t)((*b & 0x0F) | (imsi[i] - '0') << 4) : (uint8_t)((*b & 0xF0) | (imsi[i] - '0'));
	}
	*read = (uint32_t)(length + 1 < size ? length + 1 : size);
	memcpy(data, record, *read);
	return 0;
}

uint32_t SimDeinitialize(void *sim)
{
	return 0;
}
