/* Stands in for nvs_dll, the native client of the game's matching server: one room on this machine with only this player in it; what is sent reaches nobody. */
#include <stdint.h>
#include <string.h>
#include <time.h>

/* MatchingManager.NvsStatus */
enum { ST_READY, ST_WAITING, ST_JOINING, ST_MATCHING };

static int inited, status, usermax, sel;
static int16_t job;
static uint32_t spid;
static uint16_t port;
static char server[64];
static uint64_t seed;

static int in_room(void) { return status == ST_MATCHING; }
static void text(char *msg, const char *s) { if (msg) strcpy(msg, s); }

void _nvsInit(void) { inited = 1; status = ST_READY; }
void _nvsDest(void) { inited = 0; status = ST_READY; }
int _nvsIsInit(void) { return inited; }
/* The login reaches the room on the next update. */
void _nvsUpdate(void) { if (status == ST_JOINING) status = ST_MATCHING; }

void _nvsLogin(uint32_t uid, const char *host, uint16_t p, int16_t gameclass)
{
	spid = uid;
	strncpy(server, host ? host : "", sizeof server - 1);
	port = p;
	seed = ((uint64_t)time(NULL) << 32) | uid;
	status = ST_JOINING;
}

/* The class asked for, or the first of the party's classes when that is -1. */
void _nvsSetMatchParam(int16_t mode, int32_t quest, int32_t max, const int16_t *combi, int16_t j, const int32_t *power, int32_t filpower, int32_t password)
{
	usermax = max;
	job = (j == -1 && combi) ? combi[0] : j;
}

void _nvsCancelFilter(void) {}
void _nvsSetSelInfo(int32_t deck) { sel = deck; }

/* This player at index 0 (live holds the index); the other slots empty. */
int32_t _nvsGetSelInfo(int32_t *deck, int16_t *live)
{
	for (int i = 0; i < usermax; i++) {
		deck[i] = (i == 0 && in_room()) ? sel : 0;
		live[i] = (i == 0 && in_room()) ? 0 : -1;
	}
	return in_room();
}

/* The room never fills: no match to agree on, decide or load. */
void _nvsAgree(void) {}
int _nvsIsDetectedMatch(void) { return 0; }
void _nvsDecide(void) {}
void _nvsSetLoadFinish(void) {}
int _nvsIsDetectedLoad(void) { return 0; }

void _nvsSendData(const uint8_t *data, int32_t size, int reliable) {}
int32_t _nvsRecvData(int32_t i, uint8_t *data, int32_t size) { return 0; }

void _nvsLogout(void) { status = ST_READY; }
void _nvsAbort(const char *msg) { status = ST_READY; }

int32_t _nvsGetStatus(char *msg) { return status; }
int32_t _nvsGetStep(char *msg) { text(msg, ""); return 0; }
int32_t _nvsGetError(char *msg) { text(msg, ""); return 0; }
int32_t _nvsGetErrWhat(char *msg) { text(msg, ""); return 0; }
int32_t _nvsGetErrStep(char *msg) { text(msg, ""); return 0; }
uint32_t _nvsGetMySpid(void) { return spid; }
int32_t _nvsGetMyIdx(void) { return in_room() ? 0 : -1; }
int16_t _nvsGetMyJob(void) { return job; }
void _nvsGetServerIp(char *msg) { text(msg, server); }
void _nvsGetClientIp(char *msg) { text(msg, "127.0.0.1"); }
void _nvsGetDistIp(char *msg) { text(msg, server); }
void _nvsGetDistName(char *msg) { text(msg, server); }
uint16_t _nvsGetDistPort(void) { return port; }
int32_t _nvsGetCtr(int32_t i) { return 0; }
int32_t _nvsGetMsg(char *msg) { text(msg, ""); return 0; }
/* No other player to answer a ping. */
uint32_t _nvsGetPingResponse(void) { return 0; }
uint64_t _nvsGetRandomSeed(void) { return seed; }
