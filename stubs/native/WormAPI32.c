/* Stand-in for WormAPI32.dll (TSE API): one development TSE kept in <dir>/worm_tse.state and its store in
 * <dir>/worm_tse.log, <dir> being the mount point given to worm_init or, when that is no directory (a drive such as
 * "E:"), $WORM_TSE_DIR. A directory without state holds a factory-new TSE (random 32-byte secret, serial number =
 * SHA-256 of it, credentials derived from the seed "SwissbitSwissbit"). Log messages are signed with HMAC-SHA256
 * under the secret. Self test, login and the set time last as long as the context (a power cycle ends them). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <sys/stat.h>

#define API __attribute__((visibility("default")))
enum { NOERROR, INVALID_PARAMETER, NO_WORM_CARD, IO_ERROR, OUTOFMEM = 5, E = 0x1000,
	NO_TIME_SET = E + 2, TSE_INVALID_PARAMETER = E + 7, TRANSACTION_NOT_STARTED, MAX_PARALLEL_TRANSACTIONS,
	MAX_REGISTERED_CLIENTS = E + 16, CLIENT_NOT_REGISTERED,
	NEEDS_PUK_CHANGE = E + 80, NEEDS_SELF_TEST = E + 84, ALREADY_INITIALIZED = E + 253, DECOMMISSIONED, NOT_INITIALIZED,
	AUTHENTICATION_FAILED, PIN_BLOCKED = E + 513, USER_NOT_LOGGED_IN };
enum { NCLIENT = 16, NOPEN = 64 };

typedef struct { uint32_t h[8]; uint64_t n; uint8_t b[64]; } Sha;
typedef struct {
	uint8_t key[32];
	char cred[3][17];      /* PUK, admin PIN, time-admin PIN */
	int tries[3], fresh;   /* fresh: factory credentials still in place */
	int state;             /* 0 uninitialized, 1 initialized, 2 decommissioned */
	unsigned long long txno, sigs;
	int nclient, nopen;
	char client[NCLIENT][31], openby[NOPEN][31];
	unsigned long long open[NOPEN];
} Tse;
typedef struct { char dir[4096]; int selftest, login, timeset; long long toff; } Ctx;
typedef struct { unsigned long long time, txno, sigs; uint8_t sig[32]; } Rsp;
typedef struct { Ctx *c; Tse t; } Info;

static const uint32_t rK[64] = {
	0x428a2f98, 0x71374491, 0xb5c0fbcf, 0xe9b5dba5, 0x3956c25b, 0x59f111f1, 0x923f82a4, 0xab1c5ed5, 0xd807aa98, 0x12835b01,
	0x243185be, 0x550c7dc3, 0x72be5d74, 0x80deb1fe, 0x9bdc06a7, 0xc19bf174, 0xe49b69c1, 0xefbe4786, 0x0fc19dc6, 0x240ca1cc,
	0x2de92c6f, 0x4a7484aa, 0x5cb0a9dc, 0x76f988da, 0x983e5152, 0xa831c66d, 0xb00327c8, 0xbf597fc7, 0xc6e00bf3, 0xd5a79147,
	0x06ca6351, 0x14292967, 0x27b70a85, 0x2e1b2138, 0x4d2c6dfc, 0x53380d13, 0x650a7354, 0x766a0abb, 0x81c2c92e, 0x92722c85,
	0xa2bfe8a1, 0xa81a664b, 0xc24b8b70, 0xc76c51a3, 0xd192e819, 0xd6990624, 0xf40e3585, 0x106aa070, 0x19a4c116, 0x1e376c08,
	0x2748774c, 0x34b0bcb5, 0x391c0cb3, 0x4ed8aa4a, 0x5b9cca4f, 0x682e6ff3, 0x748f82ee, 0x78a5636f, 0x84c87814, 0x8cc70208,
	0x90befffa, 0xa4506ceb, 0xbef9a3f7, 0xc67178f2 };
#define ROR(x, n) ((x) >> (n) | (x) << (32 - (n)))

static void shablk(Sha *s)
{
	uint32_t w[64], a[8], t1, t2;
	for (int i = 0; i < 16; i++) w[i] = (uint32_t)s->b[4 * i] << 24 | s->b[4 * i + 1] << 16 | s->b[4 * i + 2] << 8 | s->b[4 * i + 3];
	for (int i = 16; i < 64; i++)
		w[i] = w[i - 16] + (ROR(w[i - 15], 7) ^ ROR(w[i - 15], 18) ^ w[i - 15] >> 3) + w[i - 7] + (ROR(w[i - 2], 17) ^ ROR(w[i - 2], 19) ^ w[i - 2] >> 10);
	memcpy(a, s->h, 32);
	for (int i = 0; i < 64; i++) {
		t1 = a[7] + (ROR(a[4], 6) ^ ROR(a[4], 11) ^ ROR(a[4], 25)) + ((a[4] & a[5]) ^ (~a[4] & a[6])) + rK[i] + w[i];
		t2 = (ROR(a[0], 2) ^ ROR(a[0], 13) ^ ROR(a[0], 22)) + ((a[0] & a[1]) ^ (a[0] & a[2]) ^ (a[1] & a[2]));
		memmove(a + 1, a, 28);
		a[4] += t1, a[0] = t1 + t2;
	}
	for (int i = 0; i < 8; i++) s->h[i] += a[i];
}

static void shainit(Sha *s)
{
	static const uint32_t H[8] = { 0x6a09e667, 0xbb67ae85, 0x3c6ef372, 0xa54ff53a, 0x510e527f, 0x9b05688c, 0x1f83d9ab, 0x5be0cd19 };
	memcpy(s->h, H, 32), s->n = 0;
}

static void shaadd(Sha *s, const void *p, size_t n)
{
	for (const uint8_t *q = p; n--;) if (s->b[s->n++ % 64] = *q++, !(s->n % 64)) shablk(s);
}

static void shaend(Sha *s, uint8_t *out)
{
	uint64_t bits = s->n * 8;
	uint8_t z = 0x80;
	for (shaadd(s, &z, 1), z = 0; s->n % 64 != 56;) shaadd(s, &z, 1);
	for (int i = 7; i >= 0; i--) z = bits >> 8 * i, shaadd(s, &z, 1);
	for (int i = 0; i < 32; i++) out[i] = s->h[i / 4] >> (24 - 8 * (i % 4));
}

static void sha256(const void *m, size_t n, uint8_t *out) { Sha s; shainit(&s), shaadd(&s, m, n), shaend(&s, out); }

static void hmac(const uint8_t *key, size_t kl, const void *m, size_t ml, uint8_t *out)
{
	uint8_t k[64] = { 0 }, p[64];
	Sha s;
	if (kl > 64) sha256(key, kl, k);
	else memcpy(k, key, kl);
	for (int i = 0; i < 64; i++) p[i] = k[i] ^ 0x36;
	shainit(&s), shaadd(&s, p, 64), shaadd(&s, m, ml), shaend(&s, out);
	for (int i = 0; i < 64; i++) p[i] = k[i] ^ 0x5c;
	shainit(&s), shaadd(&s, p, 64), shaadd(&s, out, 32), shaend(&s, out);
}

static char *hex(const void *p, size_t n, char *out)
{
	if (!n) return strcpy(out, "-");
	for (size_t i = 0; i < n; i++) sprintf(out + 2 * i, "%02x", ((const uint8_t *)p)[i]);
	return out;
}

static size_t unhex(const char *s, size_t n, uint8_t *out)
{
	size_t k = 0;
	for (; n >= 2 && sscanf(s, "%2hhx", &out[k]) == 1; s += 2, n -= 2) k++;
	return k;
}

static void path(Ctx *c, const char *name, char *out) { snprintf(out, 4200, "%s/%s", c->dir, name); }

static int isdir(const char *p) { struct stat st; return p && !stat(p, &st) && S_ISDIR(st.st_mode); }

/* Initial credentials of this TSE for a seed: digits of HMAC(seed, serial number). */
static void derive(const Tse *t, const uint8_t *seed, int n, char cred[3][17])
{
	uint8_t serial[32], h[32];
	sha256(t->key, 32, serial), hmac(seed, n, serial, 32, h);
	for (int k = 0, j = 0; k < 3; k++) {
		int len = k ? 5 : 6;
		for (int i = 0; i < len; i++) cred[k][i] = '0' + h[j++] % 10;
		cred[k][len] = 0;
	}
}

static int factory(Tse *t)
{
	FILE *f = fopen("/dev/urandom", "rb");
	memset(t, 0, sizeof *t);
	if (!f || fread(t->key, 32, 1, f) != 1) return f ? fclose(f), IO_ERROR : IO_ERROR;
	fclose(f);
	derive(t, (const uint8_t *)"SwissbitSwissbit", 16, t->cred);
	t->tries[0] = 10, t->tries[1] = t->tries[2] = 3, t->fresh = 1;
	return NOERROR;
}

static int save(Ctx *c, const Tse *t)
{
	char p[4200], q[4200], h[65];
	path(c, "worm_tse.state~", q), path(c, "worm_tse.state", p);
	FILE *f = fopen(q, "w");
	if (!f) return IO_ERROR;
	fprintf(f, "key %s\n", hex(t->key, 32, h));
	for (int k = 0; k < 3; k++) fprintf(f, "cred %s %d\n", t->cred[k], t->tries[k]);
	fprintf(f, "fresh %d\nstate %d\ncounters %llu %llu\n", t->fresh, t->state, t->txno, t->sigs);
	for (int i = 0; i < t->nclient; i++) fprintf(f, "client %s\n", hex(t->client[i], strlen(t->client[i]), h));
	for (int i = 0; i < t->nopen; i++) fprintf(f, "open %llu %s\n", t->open[i], hex(t->openby[i], strlen(t->openby[i]), h));
	return fclose(f) || rename(q, p) ? IO_ERROR : NOERROR;
}

static int load(Ctx *c, Tse *t)
{
	char p[4200], k[16], h[65];
	int ncred = 0, rc;
	if (!isdir(c->dir)) return NO_WORM_CARD;
	path(c, "worm_tse.state", p);
	FILE *f = fopen(p, "r");
	if (!f) return (rc = factory(t)) ? rc : save(c, t);
	memset(t, 0, sizeof *t);
	while (fscanf(f, "%15s", k) == 1) {
		if (!strcmp(k, "key") && fscanf(f, "%64s", h) == 1) unhex(h, 64, t->key);
		else if (!strcmp(k, "cred") && ncred < 3 && fscanf(f, "%16s %d", t->cred[ncred], &t->tries[ncred]) == 2) ncred++;
		else if (!strcmp(k, "fresh") && fscanf(f, "%d", &t->fresh) == 1) ;
		else if (!strcmp(k, "state") && fscanf(f, "%d", &t->state) == 1) ;
		else if (!strcmp(k, "counters") && fscanf(f, "%llu %llu", &t->txno, &t->sigs) == 2) ;
		else if (!strcmp(k, "client") && t->nclient < NCLIENT && fscanf(f, "%62s", h) == 1) unhex(h, 62, (uint8_t *)t->client[t->nclient++]);
		else if (!strcmp(k, "open") && t->nopen < NOPEN && fscanf(f, "%llu %62s", &t->open[t->nopen], h) == 2) unhex(h, 62, (uint8_t *)t->openby[t->nopen++]);
		else break;
	}
	rc = feof(f) && ncred == 3 ? NOERROR : IO_ERROR;
	fclose(f);
	return rc;
}

static int findclient(const Tse *t, const char *id) { for (int i = 0; id && i < t->nclient; i++) if (!strcmp(t->client[i], id)) return i; return -1; }
static int badid(const char *id) { return !id || !*id || strlen(id) > 30; }

/* Checks a PUK (k=0) or PIN (k=1,2) against the TSE, counting down its retries. */
static int verify(Ctx *c, Tse *t, int k, const uint8_t *s, int n, int *rem)
{
	int rc = NOERROR;
	if (!s || n < 0) return INVALID_PARAMETER;
	if (!t->tries[k]) rc = PIN_BLOCKED;
	else if ((size_t)n != strlen(t->cred[k]) || memcmp(s, t->cred[k], n)) t->tries[k]--, rc = AUTHENTICATION_FAILED;
	else t->tries[k] = k ? 3 : 10;
	if (rem) *rem = t->tries[k];
	int rs = save(c, t);
	return rc ? rc : rs;
}

static int setcred(Tse *t, int k, const uint8_t *s, int n)
{
	if (!s || n != (k ? 5 : 6)) return INVALID_PARAMETER;
	memcpy(t->cred[k], s, n), t->cred[k][n] = 0, t->tries[k] = k ? 3 : 10;
	return NOERROR;
}

API int worm_init(Ctx **pc, const char *mount)
{
	Tse t;
	if (!pc) return INVALID_PARAMETER;
	const char *dir = isdir(mount) ? mount : getenv("WORM_TSE_DIR");
	if (!isdir(dir)) return NO_WORM_CARD;
	Ctx *c = calloc(1, sizeof *c);
	if (!c) return OUTOFMEM;
	snprintf(c->dir, sizeof c->dir, "%s", dir);
	int rc = load(c, &t);
	if (rc) free(c);
	else *pc = c;
	return rc;
}

API int worm_cleanup(Ctx *c) { free(c); return NOERROR; }

API int worm_tse_runSelfTest(Ctx *c, const char *clientId)
{
	Tse t;
	int rc = load(c, &t);
	if (rc) return rc;
	c->selftest = 1;
	return t.state == 1 && findclient(&t, clientId) < 0 ? CLIENT_NOT_REGISTERED : NOERROR;
}

API int worm_tse_setup(Ctx *c, const uint8_t *seed, int seedLen, const uint8_t *puk, int pukLen, const uint8_t *pin, int pinLen,
	const uint8_t *timePin, int timePinLen, const char *clientId)
{
	Tse t;
	char init[3][17];
	int rc = load(c, &t);
	if (rc) return rc;
	if (!c->selftest) return NEEDS_SELF_TEST;
	if (t.state) return t.state == 1 ? ALREADY_INITIALIZED : DECOMMISSIONED;
	if (!seed || seedLen < 1 || badid(clientId)) return INVALID_PARAMETER;
	derive(&t, seed, seedLen, init);
	if (strcmp(init[0], t.cred[0])) return AUTHENTICATION_FAILED;
	if ((rc = setcred(&t, 0, puk, pukLen)) || (rc = setcred(&t, 1, pin, pinLen)) || (rc = setcred(&t, 2, timePin, timePinLen))) return rc;
	if (findclient(&t, clientId) < 0 && t.nclient == NCLIENT) return MAX_REGISTERED_CLIENTS;
	if (findclient(&t, clientId) < 0) strcpy(t.client[t.nclient++], clientId);
	t.fresh = 0, t.state = 1;
	return save(c, &t);
}

API int worm_tse_updateTime(Ctx *c, unsigned long long ts)
{
	Tse t;
	int rc = load(c, &t);
	if (rc) return rc;
	if (!c->selftest) return NEEDS_SELF_TEST;
	if (t.state != 1) return t.state ? DECOMMISSIONED : NOT_INITIALIZED;
	if (!(c->login & 4)) return USER_NOT_LOGGED_IN;
	if (!ts) return INVALID_PARAMETER;
	c->toff = (long long)ts - time(NULL), c->timeset = 1;
	return NOERROR;
}

API int worm_user_login(Ctx *c, int id, const uint8_t *pin, int pinLen, int *rem)
{
	Tse t;
	int rc = load(c, &t);
	if (rc) return rc;
	if (id != 1 && id != 2) return INVALID_PARAMETER;
	if (t.fresh) return NEEDS_PUK_CHANGE;
	if (!(rc = verify(c, &t, id, pin, pinLen, rem))) c->login |= 1 << id;
	return rc;
}

API Rsp *worm_transaction_response_new(Ctx *c) { return c ? calloc(1, sizeof(Rsp)) : NULL; }
API void worm_transaction_response_free(Rsp *r) { free(r); }
API unsigned long long worm_transaction_response_logTime(const Rsp *r) { return r->time; }
API unsigned long long worm_transaction_response_signatureCounter(const Rsp *r) { return r->sigs; }
API unsigned long long worm_transaction_response_transactionNumber(const Rsp *r) { return r->txno; }
API void worm_transaction_response_signature(const Rsp *r, const uint8_t **p, unsigned long long *n) { *p = r->sig, *n = 32; }

/* Signs one log message "<sigCounter> <time> <txNo> <op> <client> <processType> <processData>" (strings in hex, '-'
 * when empty), appends it with its signature to the store and saves the counters. */
static int logtx(Ctx *c, Tse *t, int op, unsigned long long txno, const char *client, const char *type, const uint8_t *data, unsigned long long n, Rsp *r)
{
	char p[4200], *line = malloc(2 * n + 400);
	if (!line) return OUTOFMEM;
	r->sigs = ++t->sigs, r->time = time(NULL) + c->toff, r->txno = txno;
	int k = sprintf(line, "%llu %llu %llu %d ", r->sigs, r->time, txno, op);
	hex(client, strlen(client), line + k), k += strlen(line + k);
	line[k++] = ' ', hex(type, strlen(type), line + k), k += strlen(line + k);
	line[k++] = ' ', hex(data, n, line + k), k += strlen(line + k);
	hmac(t->key, 32, line, k, r->sig);
	line[k++] = ' ', hex(r->sig, 32, line + k);
	path(c, "worm_tse.log", p);
	FILE *f = fopen(p, "a");
	int rc = f && fprintf(f, "%s\n", line) > 0 && !fclose(f) ? save(c, t) : IO_ERROR;
	free(line);
	return rc;
}

static int transact(Ctx *c, int op, const char *client, unsigned long long txno, const uint8_t *data, unsigned long long n, const char *type, Rsp *r)
{
	Tse t;
	int rc = load(c, &t), i;
	if (rc) return rc;
	if (!r || badid(client) || (n && !data) || !type) return INVALID_PARAMETER;
	if (strlen(type) > 100) return TSE_INVALID_PARAMETER;
	if (!c->selftest) return NEEDS_SELF_TEST;
	if (t.state != 1) return t.state ? DECOMMISSIONED : NOT_INITIALIZED;
	if (!c->timeset) return NO_TIME_SET;
	if (findclient(&t, client) < 0) return CLIENT_NOT_REGISTERED;
	if (!op) {
		if (t.nopen == NOPEN) return MAX_PARALLEL_TRANSACTIONS;
		txno = t.open[t.nopen] = ++t.txno, strcpy(t.openby[t.nopen++], client);
	}
	else {
		for (i = 0; i < t.nopen && (t.open[i] != txno || strcmp(t.openby[i], client)); i++) ;
		if (i == t.nopen) return TRANSACTION_NOT_STARTED;
		if (op == 2) t.nopen--, t.open[i] = t.open[t.nopen], memmove(t.openby[i], t.openby[t.nopen], 31);
	}
	return logtx(c, &t, op, txno, client, type, data, n, r);
}

API int worm_transaction_start(Ctx *c, const char *client, const uint8_t *data, unsigned long long n, const char *type, Rsp *r)
{
	return transact(c, 0, client, 0, data, n, type, r);
}

API int worm_transaction_update(Ctx *c, const char *client, unsigned long long txno, const uint8_t *data, unsigned long long n, const char *type, Rsp *r)
{
	return transact(c, 1, client, txno, data, n, type, r);
}

API int worm_transaction_finish(Ctx *c, const char *client, unsigned long long txno, const uint8_t *data, unsigned long long n, const char *type, Rsp *r)
{
	return transact(c, 2, client, txno, data, n, type, r);
}

API Info *worm_info_new(Ctx *c)
{
	Info *i = c ? calloc(1, sizeof *i) : NULL;
	if (i) i->c = c;
	return i;
}
API void worm_info_free(Info *i) { free(i); }
API int worm_info_read(Info *i) { return i ? load(i->c, &i->t) : INVALID_PARAMETER; }
