/* Stand-in for the iOS Game Center plugin: answers its _... calls. The host sets the answers with _SetGameCenterAnswer:
 * bundle id, player (none: no identity data) and the error codes of authentication and identity verification.
 * Strings go out as malloc'd copies, which the caller frees. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

static char bundle_id[256], player_id[256], salt[16], signature[64];
static int auth_error, identity_error, authenticated;
static unsigned long long timestamp;

void _SetGameCenterAnswer(const char *bundle, const char *player, int auth_err, int identity_err)
{
	snprintf(bundle_id, sizeof bundle_id, "%s", bundle ? bundle : "");
	snprintf(player_id, sizeof player_id, "%s", player ? player : "");
	auth_error = auth_err;
	identity_error = identity_err;
	authenticated = 0;
}

void _AuthenticateGameCenter(void)
{
	authenticated = auth_error == 0 && player_id[0];
	timestamp = (unsigned long long)time(NULL) * 1000;
	snprintf(salt, sizeof salt, "%08x", (unsigned)rand());
	snprintf(signature, sizeof signature, "%llx-%s", timestamp, salt);
}

int _IsAuthenticated(void) { return authenticated; }
int _GetAuthErrorCode(void) { return auth_error; }
int _GetIdentityErrorCode(void) { return identity_error; }

static int verified(void) { return authenticated && identity_error == 0; }
static char *give(const char *s) { return strdup(verified() ? s : ""); }
char *_GetGameCenterBundleId(void) { return give(bundle_id); }
char *_GetGameCenterPlayerId(void) { return give(player_id); }
char *_GetGameCenterPublicKeyUrl(void) { return give("stand-in-key"); }
char *_GetGameCenterSignature(void) { return give(signature); }
char *_GetGameCenterSalt(void) { return give(salt); }
unsigned long long _GetGameCenterTimestamp(void) { return verified() ? timestamp : 0; }
