/* Stand-in for WinSCard.dll (PC/SC, W entry points as bound for CharSet.Unicode): one reader holding one eGK.
 * Env: WINSCARD_CARD_IMAGE = card image file (card present while it exists; a new inode/mtime is a new card),
 *      WINSCARD_READER = reader name (default "Virtual eGK Reader 0").
 * Card image, text lines ('#' = comment):
 *   AID <hex>                       starts an application (DF); lines before the first AID belong to the MF
 *   EF <fid hex> <sfi hex|-> <hex>  a transparent EF of that DF with its content
 * APDUs: SELECT FILE by AID (P1=04) or file id (P1=00/02), P2=0C; READ BINARY at offset P1P2 or with SFI in P1
 * (offset P2). Le=00 reads up to 256 bytes (9000); an explicit Le past the end gives the rest with 6282. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <unistd.h>
#include <sys/stat.h>

#define API __attribute__((visibility("default")))
typedef int32_t LONG;
typedef uint32_t DWORD;
typedef uintptr_t HND;
typedef struct { DWORD dwProtocol, cbPciLength; } IOREQ;
typedef struct { const uint16_t *szReader; void *pvUserData; DWORD dwCurrentState, dwEventState, cbAtr; uint8_t rgbAtr[36]; } RSTATE;

enum { OK = 0, E_CANCELLED = 0x80100002, E_INVALID_HANDLE, E_INVALID_PARAMETER, E_NO_MEMORY = 0x80100006,
	E_INSUFFICIENT_BUFFER = 0x80100008, E_UNKNOWN_READER, E_TIMEOUT, E_SHARING_VIOLATION, E_PROTO_MISMATCH = 0x8010000F,
	E_INVALID_VALUE = 0x80100011, E_NO_READERS = 0x8010002E,
	W_UNRESPONSIVE_CARD = 0x80100066, W_REMOVED_CARD = 0x80100069 };
enum { ST_IGNORE = 1, ST_CHANGED = 2, ST_UNKNOWN = 4, ST_EMPTY = 0x10, ST_PRESENT = 0x20, ST_EXCLUSIVE = 0x80, ST_INUSE = 0x100 };
#define NCTX 16
#define NCARD 16
#define CTXBASE 0xC7000000u
#define CARDBASE 0xCA000000u

static const uint8_t rAtr[] = { 0x3B, 0xD3, 0x96, 0xFF, 0x81, 0xB1, 0xFE, 0x45, 0x1F, 0x07, 0x80, 0x81, 0x05, 0x2D };
typedef struct { int df, fid, sfi, len; uint8_t *data; } EF;
typedef struct { int used, ctx, share, proto, curdf, curef, ndf, nef; ino_t ino; struct timespec mt; uint8_t aid[8][16]; int aidlen[8]; EF ef[32]; } CARD;
static struct { int used; volatile int cancel; } C[NCTX];
static CARD K[NCARD];

static const char *reader(void) { const char *s = getenv("WINSCARD_READER"); return s && *s ? s : "Virtual eGK Reader 0"; }
static const char *image(void) { return getenv("WINSCARD_CARD_IMAGE"); }
static int present(struct stat *st) { struct stat s; const char *p = image(); return p && !stat(p, st ? st : &s); }
static int ctxok(HND h) { return h - CTXBASE < NCTX && C[h - CTXBASE].used; }
static CARD *card(HND h) { return h - CARDBASE < NCARD && K[h - CARDBASE].used ? &K[h - CARDBASE] : NULL; }
static int inuse(CARD *skip, int *excl) { int n = 0; *excl = 0; for (int i = 0; i < NCARD; i++) if (K[i].used && K[i].share != 3 && &K[i] != skip) { n++; *excl |= K[i].share == 1; } return n; }
static int wideq(const uint16_t *w, const char *s) { while (*s && *w == (uint8_t)*s) w++, s++; return !*s && !*w; }

/* Writes s as a UTF-16 multi-string (s\0\0); *pcch counts characters. */
static LONG putmsz(const char *s, void *buf, DWORD *pcch)
{
	DWORD need = strlen(s) + 2;
	if (!pcch) return E_INVALID_PARAMETER;
	uint16_t *w = buf;
	if (buf && *pcch < need) { *pcch = need; return E_INSUFFICIENT_BUFFER; }
	*pcch = need;
	if (w) { for (DWORD i = 0; i < need - 2; i++) w[i] = (uint8_t)s[i]; w[need - 2] = w[need - 1] = 0; }
	return OK;
}

static int unhex(const char *s, uint8_t *out)
{
	int n = 0;
	for (; s[0] && s[1]; s += 2, n++) if (sscanf(s, "%2hhx", &out[n]) != 1) return -1;
	return *s ? -1 : n;
}

static void unload(CARD *c) { for (int i = 0; i < c->nef; i++) free(c->ef[i].data); c->nef = 0; }

static int load(CARD *c)
{
	struct stat st;
	FILE *f = image() ? fopen(image(), "r") : NULL;
	if (!f) return -1;
	unload(c);
	fstat(fileno(f), &st);
	c->ino = st.st_ino, c->mt = st.st_mtim, c->ndf = 1, c->aidlen[0] = 0, c->curdf = 0, c->curef = -1;
	char *line = NULL, *t;
	size_t cap = 0;
	int bad = 0;
	while (!bad && getline(&line, &cap, f) > 0) {
		if (!(t = strtok(line, " \t\r\n")) || *t == '#') continue;
		if (!strcmp(t, "AID") && c->ndf < 8 && (t = strtok(NULL, " \t\r\n")) && strlen(t) <= 32)
			bad = (c->aidlen[c->ndf] = unhex(t, c->aid[c->ndf])) < 1, c->ndf++;
		else if (!strcmp(t, "EF") && c->nef < 32 && (t = strtok(NULL, " \t\r\n"))) {
			EF *e = &c->ef[c->nef++];
			e->df = c->ndf - 1, e->fid = strtol(t, NULL, 16);
			e->sfi = (t = strtok(NULL, " \t\r\n")) && *t != '-' ? strtol(t, NULL, 16) : -1;
			t = strtok(NULL, " \t\r\n");
			e->data = malloc(t ? strlen(t) / 2 + 1 : 1);
			bad = (e->len = t ? unhex(t, e->data) : 0) < 0;
		}
		else bad = 1;
	}
	free(line);
	fclose(f);
	return bad ? -1 : 0;
}

static int swapped(CARD *c) { struct stat st; return !present(&st) || st.st_ino != c->ino || st.st_mtim.tv_sec != c->mt.tv_sec || st.st_mtim.tv_nsec != c->mt.tv_nsec; }

static int sw(uint8_t *r, int n, int w) { r[n] = w >> 8, r[n + 1] = w & 0xFF; return n + 2; }

static int findef(CARD *c, int fid, int sfi)
{
	for (int i = 0; i < c->nef; i++)
		if (c->ef[i].df == c->curdf && (sfi < 0 ? c->ef[i].fid == fid : c->ef[i].sfi == sfi)) return i;
	return -1;
}

/* One short command APDU (ISO 7816-4 cases 1-4) against the loaded image; returns the response length. */
static int apdu(CARD *c, const uint8_t *a, int n, uint8_t *r)
{
	int lc = 0, le = -1, ef, off, cnt;
	const uint8_t *d = a + 5;
	if (n == 5) le = a[4] ? a[4] : 256;
	else if (n > 5 && a[4] && n == 5 + a[4]) lc = a[4];
	else if (n > 5 && a[4] && n == 6 + a[4]) lc = a[4], le = a[n - 1] ? a[n - 1] : 256;
	else if (n != 4) return sw(r, 0, 0x6700);
	if (a[0]) return sw(r, 0, 0x6E00);
	switch (a[1]) {
	case 0xA4:
		if (!lc) return sw(r, 0, 0x6700);
		if (a[3] != 0x0C) return sw(r, 0, 0x6A86);
		if (a[2] == 4) {
			for (int i = 1; i < c->ndf; i++)
				if (c->aidlen[i] == lc && !memcmp(c->aid[i], d, lc)) { c->curdf = i, c->curef = -1; return sw(r, 0, 0x9000); }
			return sw(r, 0, 0x6A82);
		}
		if ((a[2] == 0 || a[2] == 2) && lc == 2) {
			int fid = d[0] << 8 | d[1];
			if (!a[2] && fid == 0x3F00) { c->curdf = 0, c->curef = -1; return sw(r, 0, 0x9000); }
			if ((ef = findef(c, fid, -1)) < 0) return sw(r, 0, 0x6A82);
			c->curef = ef;
			return sw(r, 0, 0x9000);
		}
		return sw(r, 0, 0x6A86);
	case 0xB0:
		if (lc || le < 0) return sw(r, 0, 0x6700);
		if (a[2] & 0x80) {
			if (a[2] & 0x60) return sw(r, 0, 0x6A86);
			if ((ef = findef(c, -1, a[2] & 0x1F)) < 0) return sw(r, 0, 0x6A82);
			c->curef = ef, off = a[3];
		}
		else if ((ef = c->curef) < 0) return sw(r, 0, 0x6986);
		else off = a[2] << 8 | a[3];
		if (off >= c->ef[ef].len) return sw(r, 0, 0x6B00);
		cnt = c->ef[ef].len - off < le ? c->ef[ef].len - off : le;
		memcpy(r, c->ef[ef].data + off, cnt);
		return sw(r, cnt, cnt < le && a[4] ? 0x6282 : 0x9000);
	}
	return sw(r, 0, 0x6D00);
}

API LONG SCardEstablishContext(DWORD scope, const void *r1, const void *r2, HND *ph)
{
	if (scope > 2) return E_INVALID_VALUE;
	if (!ph) return E_INVALID_PARAMETER;
	for (int i = 0; i < NCTX; i++)
		if (__sync_bool_compare_and_swap(&C[i].used, 0, 1)) { C[i].cancel = 0; *ph = CTXBASE + i; return OK; }
	return E_NO_MEMORY;
}

API LONG SCardDisconnect(HND h, DWORD disp)
{
	CARD *c = card(h);
	if (!c) return E_INVALID_HANDLE;
	if (disp > 3) return E_INVALID_VALUE;
	unload(c);
	c->used = 0;
	return OK;
}

API LONG SCardReleaseContext(HND h)
{
	if (!ctxok(h)) return E_INVALID_HANDLE;
	for (int i = 0; i < NCARD; i++) if (K[i].used && K[i].ctx == (int)(h - CTXBASE)) SCardDisconnect(CARDBASE + i, 0);
	C[h - CTXBASE].used = 0;
	return OK;
}

API LONG SCardCancel(HND h) { if (!ctxok(h)) return E_INVALID_HANDLE; C[h - CTXBASE].cancel = 1; return OK; }
API LONG SCardIsValidContext(HND h) { return ctxok(h) ? OK : E_INVALID_HANDLE; }

API LONG SCardListReadersW(HND h, const uint16_t *groups, void *readers, DWORD *pcch)
{
	if (!ctxok(h)) return E_INVALID_HANDLE;
	int ours = !groups;
	for (const uint16_t *g = groups; g && *g && !ours; g += ours ? 0 : 1) {
		ours = wideq(g, "SCard$DefaultReaders") || wideq(g, "SCard$AllReaders");
		while (*g) g++;
	}
	return ours ? putmsz(reader(), readers, pcch) : E_NO_READERS;
}

API LONG SCardGetStatusChangeW(HND h, DWORD timeout, RSTATE *rs, DWORD n)
{
	if (!ctxok(h)) return E_INVALID_HANDLE;
	if (n && !rs) return E_INVALID_PARAMETER;
	C[h - CTXBASE].cancel = 0;
	for (DWORD waited = 0;; waited += 50) {
		int changed = 0, excl, used = inuse(NULL, &excl), in = present(NULL);
		for (DWORD i = 0; i < n; i++) {
			RSTATE *r = &rs[i];
			DWORD ev = ST_UNKNOWN;
			if (r->dwCurrentState & ST_IGNORE) continue;
			if (r->szReader && wideq(r->szReader, reader()))
				ev = in ? ST_PRESENT | (used ? ST_INUSE : 0) | (excl ? ST_EXCLUSIVE : 0) : ST_EMPTY;
			r->cbAtr = in && ev != ST_UNKNOWN ? sizeof rAtr : 0;
			memcpy(r->rgbAtr, rAtr, r->cbAtr);
			if (ev != (r->dwCurrentState & 0xFFFF & ~ST_CHANGED)) ev |= ST_CHANGED, changed = 1;
			r->dwEventState = ev;
		}
		if (changed) return OK;
		if (C[h - CTXBASE].cancel) return E_CANCELLED;
		if (timeout != 0xFFFFFFFFu && waited >= timeout) return E_TIMEOUT;
		usleep(50000);
	}
}

/* Checks share mode and protocol (the card speaks T=1) and resets the card from its image. */
static LONG power(CARD *c, DWORD share, DWORD protos, DWORD *active)
{
	int excl, others = inuse(c, &excl);
	if (share < 1 || share > 3) return E_INVALID_VALUE;
	if (share != 3 && (excl || (share == 1 && others))) return E_SHARING_VIOLATION;
	c->proto = protos & 2 ? 2 : 0;
	if (share != 3 && !c->proto) return protos & 1 ? E_PROTO_MISMATCH : E_INVALID_VALUE;
	if (share != 3 || present(NULL)) {
		if (!present(NULL)) return W_REMOVED_CARD;
		if (load(c)) return W_UNRESPONSIVE_CARD;
	}
	c->share = share;
	if (active) *active = c->proto;
	return OK;
}

API LONG SCardConnectW(HND h, const uint16_t *name, DWORD share, DWORD protos, HND *ph, DWORD *active)
{
	if (!ctxok(h)) return E_INVALID_HANDLE;
	if (!name || !ph) return E_INVALID_PARAMETER;
	if (!wideq(name, reader())) return E_UNKNOWN_READER;
	for (int i = 0; i < NCARD; i++) {
		if (!__sync_bool_compare_and_swap(&K[i].used, 0, -1)) continue;
		K[i].ctx = h - CTXBASE, K[i].nef = 0;
		LONG rc = power(&K[i], share, protos, active);
		K[i].used = rc == OK;
		if (rc) unload(&K[i]);
		else *ph = CARDBASE + i;
		return rc;
	}
	return E_NO_MEMORY;
}

/* A connected card handle whose card is still the one inserted at connect. */
static LONG live(HND h, CARD **pc)
{
	if (!(*pc = card(h))) return E_INVALID_HANDLE;
	return (*pc)->share != 3 && swapped(*pc) ? W_REMOVED_CARD : OK;
}

API LONG SCardTransmit(HND h, const IOREQ *spci, const uint8_t *sb, DWORD slen, IOREQ *rpci, uint8_t *rb, DWORD *prlen)
{
	CARD *c;
	uint8_t r[258];
	LONG rc = live(h, &c);
	if (rc) return rc;
	if (!sb || !rb || !prlen || slen < 4 || slen > 261) return E_INVALID_PARAMETER;
	if (!spci || !c->proto || spci->dwProtocol != c->proto) return E_PROTO_MISMATCH;
	int n = apdu(c, sb, slen, r);
	if ((DWORD)n > *prlen) return E_INSUFFICIENT_BUFFER;
	memcpy(rb, r, n);
	*prlen = n;
	if (rpci) rpci->dwProtocol = c->proto, rpci->cbPciLength = sizeof *rpci;
	return OK;
}
