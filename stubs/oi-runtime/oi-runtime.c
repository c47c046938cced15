/*
 * Stand-in for the vendor's native oi-runtime library (liboi-runtime.so), written from the calls
 * that the OI_Runtime binding (OI_Runtime) makes. It keeps a project group with
 * projects, their plug-in lists and data item lists, and reads the items from the device stand-in
 * (stubs/device) through a built-in UDP driver with a plain text protocol:
 *   request  "R <seq> <symbol> <symbol> ..."
 *   answer   "A <seq>\n<symbol> <value> [<value> ...]\n..."   (text comes as character codes)
 * All socket work is non-blocking and happens inside RunPeriodic; every callback is fired on the
 * caller's thread, inside RunPeriodic or inside the call that causes it. No threads.
 *
 * C ABI conventions (as the binding expects): Cdecl, int return = success, handles are object
 * pointers cast to int64. Strings in are zero-terminated UTF-8. Strings out use two calls: with a
 * NULL buffer the byte length is returned in *len; then the caller passes a buffer of *len + 1
 * bytes, which receives at most *len bytes plus a terminating zero, and *len is set to the bytes
 * written. The caller allocates and frees all buffers. Objects obtained from a parent (projects,
 * plug-in lists, item lists, items) are owned by that parent: destroying them is a no-op that
 * returns true. Destroying a group only stops it; its memory stays so that stale child handles
 * remain harmless.
 */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <locale.h>
#include <math.h>
#include <netinet/in.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

#define API __attribute__((visibility("default")))
typedef int64_t H;

enum { K_GROUP = 0x4f494731, K_PROJECT, K_PLIST, K_DLIST, K_ITEM };
enum { CS_CONNECTING = 0, CS_CONNECTED = 1, CS_DISCONNECTED = 3, CS_NORESPONSE = 5 };
enum { FMT_HEX = 1, FMT_ASCII = 4 };
enum { PE_START = 0, PE_ADVANCE = 1, PE_STOP = 2 };
enum { EV_CONNECT, EV_DISCONNECT, EV_DOWNLOAD, EV_READ, EV_RESET, EV_RESETTOBOOT, EV_TARGETINFO,
       EV_UPLOADDI, EV_WRITE, EV_WRITEANDWAIT, EV_WRITEALLPARAMS, EV_ERROR, EV_PROGRESS,
       EV_ITEMUPDATE, EV_LOGIN, EV_COUNT };

#define WINDOW 8          /* outstanding read requests */
#define BATCH_SYMBOLS 50  /* symbols per request */
#define MAX_REQUEST 1300  /* bytes per request datagram */
#define RESEND_MS 500
#define TIMEOUT_MS 2000
#define CYCLE_MS 250      /* minimum time between the starts of two read cycles */

typedef struct { int kind; } Hdr;
typedef struct { int n; char **key, **val; } Loc;

typedef struct Item {
    Hdr h;
    char *title, *symbol, *units, *cunit;
    int format, type, usage, digits, count, received, changed, force;
    double mult, offset, *v;
    struct DList *list;
} Item;

typedef struct DList { Hdr h; Item **it; int n, cap, received; struct Project *prj; } DList;

typedef struct { char *path, *id; void *dl; char addr[64]; int port, configured; Loc loc; } Plugin;
typedef struct { Hdr h; Plugin *p; int n, sel; } PList;

typedef struct { int used, seq, list, first, end, tries; long long sent; } Pending;

typedef struct Project {
    Hdr h;
    struct Group *g;
    PList *drivers, *protocols, *codecs, *loaders;
    DList **lists; int nlists;
    int status, frc, sock, seq, was_connected, error_sent, blocked;
    int cycle_list, cycle_item, cycle_active, cycle_read, first_done, progress_open;
    long long cycle_start, last_rx;
    char connstr[96];
    struct sockaddr_in target;
    Pending pend[WINDOW];
    char *rx;
} Project;

typedef struct Group { Hdr h; Project **prj; int n, dead; Loc loc; H sink[EV_COUNT]; void *fn[EV_COUNT]; } Group;

typedef int (*ErrorFn)(H, int, const char *);
typedef int (*ProgressFn)(H, int, int, const char *);
typedef int (*ItemUpdateFn)(H, H, H, H);

/* ---------------------------------------------------------------- helpers */

static void *obj(H h, int kind) { return (h && ((Hdr *)(intptr_t)h)->kind == kind) ? (void *)(intptr_t)h : NULL; }
static H hnd(void *p) { return (H)(intptr_t)p; }
/* Numbers are always written and read with '.', whatever locale the host process set. */
static locale_t c_locale(void) {
    static locale_t l;
    if (!l) l = newlocale(LC_ALL_MASK, "C", (locale_t)0);
    return l;
}
static char *sdup(const char *s) { return strdup(s ? s : ""); }
static void setstr(char **dst, const char *s) { free(*dst); *dst = sdup(s); }
static long long now_ms(void) {
    struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t);
    return (long long)t.tv_sec * 1000 + t.tv_nsec / 1000000;
}

/* Copies s out by the two-call convention described at the top. */
static int strout(const char *s, char *buf, int *len) {
    int n = (int)strlen(s ? s : "");
    if (!len) return 0;
    if (!buf) { *len = n; return 1; }
    if (*len < n) n = *len < 0 ? 0 : *len;
    memcpy(buf, s ? s : "", n); buf[n] = 0; *len = n;
    return 1;
}

/* Growing text buffer. */
typedef struct { char *s; size_t n, cap; } Buf;
static void bput(Buf *b, const char *s, size_t n) {
    if (b->n + n + 1 > b->cap) { b->cap = (b->n + n + 1) * 2; b->s = realloc(b->s, b->cap); }
    memcpy(b->s + b->n, s, n); b->n += n; b->s[b->n] = 0;
}

/* ---------------------------------------------------------------- localization */

/* Tolerant reader of <root><key>text</key>...</root>; stray '&' and '<' in texts are kept. */
static void decode(char *s) {
    static const char *ent[][2] = { {"&amp;", "&"}, {"&lt;", "<"}, {"&gt;", ">"}, {"&quot;", "\""}, {"&apos;", "'"} };
    char *r = s, *w = s;
    while (*r) {
        int done = 0;
        for (int i = 0; i < 5 && *r == '&'; i++) {
            size_t l = strlen(ent[i][0]);
            if (!strncmp(r, ent[i][0], l)) { *w++ = ent[i][1][0]; r += l; done = 1; break; }
        }
        if (!done) *w++ = *r++;
    }
    *w = 0;
}

static void loc_set(Loc *l, const char *k, const char *v) {
    for (int i = 0; i < l->n; i++)
        if (!strcmp(l->key[i], k)) { setstr(&l->val[i], v); return; }
    l->key = realloc(l->key, (l->n + 1) * sizeof(char *));
    l->val = realloc(l->val, (l->n + 1) * sizeof(char *));
    l->key[l->n] = sdup(k); l->val[l->n] = sdup(v); l->n++;
}

static int loc_load(Loc *l, const char *xml) {
    const char *p = xml ? strchr(xml, '<') : NULL;
    int count = 0;
    if (!p) return 0;
    if (p[1] == '?') { p = strstr(p, "?>"); p = p ? strchr(p, '<') : NULL; }  /* declaration */
    if (!p || !(p = strchr(p, '>'))) return 0;                               /* root tag */
    while ((p = strchr(p + 1, '<'))) {
        if (p[1] == '/') continue;
        const char *e = p + 1;
        while (*e && *e != '>' && *e != ' ' && *e != '/') e++;
        char key[256];
        size_t kl = (size_t)(e - p - 1);
        if (!kl || kl >= sizeof key) continue;
        memcpy(key, p + 1, kl); key[kl] = 0;
        const char *gt = strchr(e, '>');
        if (!gt) break;
        if (gt[-1] == '/') { loc_set(l, key, ""); p = gt; count++; continue; }
        char close[264];
        snprintf(close, sizeof close, "</%s>", key);
        const char *end = strstr(gt + 1, close);
        if (!end) break;
        char *val = strndup(gt + 1, (size_t)(end - gt - 1));
        decode(val);
        loc_set(l, key, val);
        free(val);
        count++;
        p = end + strlen(close) - 1;
    }
    return count > 0;
}

static const char *loc_get(const Loc *l, const char *key, const char *fallback) {
    for (int i = 0; l && i < l->n; i++)
        if (!strcmp(l->key[i], key) && l->val[i][0]) return l->val[i];
    return fallback;
}

/* ---------------------------------------------------------------- events */

static void fire_error(Project *p, int code, const char *text) {
    Group *g = p->g;
    if (g && !g->dead && g->fn[EV_ERROR]) ((ErrorFn)g->fn[EV_ERROR])(g->sink[EV_ERROR], code, text);
}
static void fire_progress(Project *p, int code, int value) {
    Group *g = p->g;
    const char *text = code == PE_STOP ? loc_get(&g->loc, "cominf_uploaded", "Done")
                                       : loc_get(&g->loc, "cominf_data_read", "Loading data from the device..");
    if (code == PE_START) p->progress_open = 1;
    if (code == PE_STOP) p->progress_open = 0;
    if (g && !g->dead && g->fn[EV_PROGRESS]) ((ProgressFn)g->fn[EV_PROGRESS])(g->sink[EV_PROGRESS], code, value, text);
}
static const Loc *protocol_loc(Project *p) {
    PList *l = p->protocols;
    return (l->sel >= 0 && l->sel < l->n) ? &l->p[l->sel].loc : NULL;
}

/* ---------------------------------------------------------------- items and formatting */

static int item_count(const Item *it) { return it->count < 1 ? 1 : it->count; }

static void item_resize(Item *it, int n) {
    if (n < 1) n = 1;
    if (n == it->count && it->v) return;
    it->v = realloc(it->v, n * sizeof(double));
    for (int i = it->count; i < n; i++) it->v[i] = 0;
    it->count = n;
}

static uint64_t type_mask(int type) {
    switch (type) {
    case 0: case 1: return 0xFFu;
    case 2: case 3: return 0xFFFFu;
    case 4: case 5: case 8: return 0xFFFFFFFFu;
    default: return ~(uint64_t)0;
    }
}

static void format_value(const Item *it, double raw, Buf *b) {
    char s[64];
    locale_t old = uselocale(c_locale());
    if (it->format == FMT_HEX) {
        snprintf(s, sizeof s, "0x%llX", (unsigned long long)((uint64_t)llround(raw) & type_mask(it->type)));
    } else {
        int d = it->digits < 0 ? 0 : it->digits > 15 ? 15 : it->digits;
        snprintf(s, sizeof s, "%.*f", d, raw * it->mult + it->offset);
        if (s[0] == '-' && strspn(s + 1, "0.") == strlen(s + 1)) memmove(s, s + 1, strlen(s));  /* no "-0.00" */
    }
    uselocale(old);
    bput(b, s, strlen(s));
}

static void format_text(const Item *it, Buf *b) {
    for (int i = 0; i < item_count(it) && it->v[i] != 0; i++) {
        char c = (char)(unsigned char)llround(it->v[i]);
        bput(b, &c, 1);
    }
}

static int text_out(const Item *it, int all, int index, char *buf, int *len) {
    Buf b = { 0 };
    bput(&b, "", 0);
    if (it->format == FMT_ASCII) format_text(it, &b);
    else if (!all) format_value(it, it->v[index], &b);
    else for (int i = 0; i < item_count(it); i++) { if (i) bput(&b, ", ", 2); format_value(it, it->v[i], &b); }
    int r = strout(b.s, buf, len);
    free(b.s);
    return r;
}

/* Text in: ASCII items store the characters, others parse numbers separated by commas. */
static void text_in(Item *it, int index, const char *s) {
    if (!s) s = "";
    if (it->format == FMT_ASCII) {
        int n = (int)strlen(s);
        if (n > item_count(it)) item_resize(it, n);
        for (int i = 0; i < item_count(it); i++) it->v[i] = i < n ? (unsigned char)s[i] : 0;
        return;
    }
    locale_t old = uselocale(c_locale());
    for (int i = index; *s && i < item_count(it); i++) {
        char *end;
        double x = it->format == FMT_HEX ? (double)strtoll(s, &end, 16) : strtod(s, &end);
        if (end == s) break;
        it->v[i] = it->format == FMT_HEX || it->mult == 0 ? x : (x - it->offset) / it->mult;
        s = end + strspn(end, " ,;");
    }
    uselocale(old);
}

/* ---------------------------------------------------------------- UDP driver and read cycle */

static void close_link(Project *p) {
    if (p->sock >= 0) close(p->sock);
    p->sock = -1;
    memset(p->pend, 0, sizeof p->pend);
    p->cycle_active = 0;
}

/* Opens the socket; the driver only sends to 127.0.0.0/8. */
static void open_link(Project *p) {
    Plugin *d = (p->drivers->sel >= 0 && p->drivers->sel < p->drivers->n) ? &p->drivers->p[p->drivers->sel] : NULL;
    struct in_addr a;
    const char *addr = d && d->configured ? d->addr : "";
    if (!strcmp(addr, "localhost")) addr = "127.0.0.1";
    if (!d || !d->configured || inet_pton(AF_INET, addr, &a) != 1 || (ntohl(a.s_addr) >> 24) != 127
        || d->port <= 0 || d->port > 65535) {
        char msg[600];
        p->blocked = 1;
        p->status = CS_NORESPONSE;
        snprintf(msg, sizeof msg, "%s [%s]", loc_get(protocol_loc(p), "prt_nodriver",
                 "Communication port initialization ERR. Check the connection settings."),
                 p->connstr[0] ? p->connstr : "no address");
        fire_error(p, 0, msg);
        return;
    }
    memset(&p->target, 0, sizeof p->target);
    p->target.sin_family = AF_INET;
    p->target.sin_addr = a;
    p->target.sin_port = htons((uint16_t)d->port);
    p->sock = socket(AF_INET, SOCK_DGRAM, 0);
    if (p->sock < 0) return;
    fcntl(p->sock, F_SETFL, fcntl(p->sock, F_GETFL) | O_NONBLOCK);
    connect(p->sock, (struct sockaddr *)&p->target, sizeof p->target);
    p->last_rx = now_ms();
}

static int total_items(Project *p) {
    int n = 0;
    for (int i = 0; i < p->nlists; i++) n += p->lists[i]->n;
    return n;
}

static void send_pending(Project *p, Pending *q) {
    Buf b = { 0 };
    char head[32];
    snprintf(head, sizeof head, "R %d", q->seq);
    bput(&b, head, strlen(head));
    DList *l = p->lists[q->list];
    for (int i = q->first; i < q->end && i < l->n; i++)
        if (l->it[i]->symbol[0]) { bput(&b, " ", 1); bput(&b, l->it[i]->symbol, strlen(l->it[i]->symbol)); }
    send(p->sock, b.s, b.n, MSG_NOSIGNAL);
    free(b.s);
    q->sent = now_ms();
    q->tries++;
}

/* Starts the next batch of the current read cycle in a free window slot; 0 when none is due. */
static int next_batch(Project *p) {
    Pending *q = NULL;
    for (int i = 0; i < WINDOW && !q; i++) if (!p->pend[i].used) q = &p->pend[i];
    if (!q) return 0;
    if (!p->cycle_active) {
        int busy = 0;
        for (int i = 0; i < WINDOW; i++) busy |= p->pend[i].used;
        if (busy || total_items(p) == 0 || now_ms() - p->cycle_start < CYCLE_MS) return 0;
        p->cycle_active = 1; p->cycle_list = 0; p->cycle_item = 0; p->cycle_read = 0;
        p->cycle_start = now_ms();
    }
    while (p->cycle_list < p->nlists && p->cycle_item >= p->lists[p->cycle_list]->n) {
        p->cycle_list++; p->cycle_item = 0;
    }
    if (p->cycle_list >= p->nlists) return 0;  /* all batches of this cycle are sent */
    DList *l = p->lists[p->cycle_list];
    int i = p->cycle_item, syms = 0, bytes = 16;
    while (i < l->n && syms < BATCH_SYMBOLS && bytes + (int)strlen(l->it[i]->symbol) + 1 < MAX_REQUEST) {
        if (l->it[i]->symbol[0]) { syms++; bytes += (int)strlen(l->it[i]->symbol) + 1; }
        i++;
    }
    if (i == p->cycle_item) i++;  /* at least one item per batch */
    memset(q, 0, sizeof *q);
    q->used = 1; q->seq = ++p->seq; q->list = p->cycle_list; q->first = p->cycle_item; q->end = i;
    p->cycle_item = i;
    send_pending(p, q);
    return 1;
}

/* Stores the values of one answer line "<symbol> v1 v2 ..." into the matching item of the batch. */
static void store_line(Project *p, Pending *q, char *line, int *hint) {
    char *sp = strchr(line, ' ');
    if (sp) *sp = 0;
    DList *l = p->lists[q->list];
    Item *it = NULL;
    int span = q->end - q->first;
    for (int k = 0; k < span && !it; k++) {
        int i = q->first + (*hint + k) % span;
        if (i < l->n && !strcmp(l->it[i]->symbol, line)) { it = l->it[i]; *hint = i - q->first + 1; }
    }
    if (!it) return;
    double vals[4096];
    int n = 0;
    char *s = sp ? sp + 1 : "", *end;
    locale_t old = uselocale(c_locale());
    while (n < 4096) {
        double x = strtod(s, &end);
        if (end == s) break;
        vals[n++] = x; s = end;
    }
    uselocale(old);
    if (n > item_count(it)) item_resize(it, n);
    for (int i = 0; i < item_count(it); i++) {
        double x = i < n ? vals[i] : 0;
        if (it->v[i] != x) { it->v[i] = x; it->changed = 1; }
    }
    if (!it->received) { it->received = 1; it->changed = 1; }
}

static void handle_answer(Project *p, char *msg) {
    int seq;
    if (sscanf(msg, "A %d", &seq) != 1) return;
    Pending *q = NULL;
    for (int i = 0; i < WINDOW; i++) if (p->pend[i].used && p->pend[i].seq == seq) q = &p->pend[i];
    if (!q) return;  /* late duplicate of an answered request */
    p->frc++;
    p->last_rx = now_ms();
    p->error_sent = 0;
    p->status = CS_CONNECTED;
    p->was_connected = 1;
    int hint = 0;
    char *line = strchr(msg, '\n');
    while (line && *++line) {
        char *nl = strchr(line, '\n');
        if (nl) *nl = 0;
        store_line(p, q, line, &hint);
        line = nl;
    }
    q->used = 0;
    p->cycle_read += q->end - q->first;
    if (!p->first_done && !p->progress_open) fire_progress(p, PE_START, total_items(p));
    if (!p->first_done && p->progress_open && p->sock >= 0) fire_progress(p, PE_ADVANCE, p->cycle_read);
}

static void finish_cycle(Project *p) {
    int busy = 0;
    for (int i = 0; i < WINDOW; i++) busy |= p->pend[i].used;
    if (!p->cycle_active || busy || p->cycle_list < p->nlists) return;
    p->cycle_active = 0;
    if (!p->first_done) { p->first_done = 1; if (p->progress_open) fire_progress(p, PE_STOP, total_items(p)); }
    for (int i = 0; i < p->nlists; i++) p->lists[i]->received = 1;
}

static void run_link(Project *p) {
    if (p->status == CS_DISCONNECTED || p->blocked) return;
    if (p->sock < 0) { open_link(p); if (p->sock < 0) return; }
    for (;;) {  /* receive everything that is waiting */
        ssize_t n = recv(p->sock, p->rx, 65535, 0);
        if (n < 0 && errno == ECONNREFUSED) continue;
        if (n < 0) break;
        p->rx[n] = 0;
        handle_answer(p, p->rx);
        if (p->sock < 0) return;  /* disconnected from inside a callback */
    }
    long long t = now_ms();
    int waiting = 0;
    for (int i = 0; i < WINDOW; i++) {
        Pending *q = &p->pend[i];
        if (!q->used) continue;
        waiting = 1;
        if (t - q->sent >= RESEND_MS) send_pending(p, q);
    }
    if (waiting && t - p->last_rx >= TIMEOUT_MS && p->status != CS_NORESPONSE) {
        p->status = CS_NORESPONSE;
        if (p->was_connected && !p->error_sent) {
            p->error_sent = 1;
            fire_error(p, 0, loc_get(protocol_loc(p), "prt_badresponse", "Device does not respond."));
            if (p->sock < 0) return;
        }
    }
    finish_cycle(p);
    while (p->sock >= 0 && next_batch(p)) {}
}

static void fire_item_updates(Project *p) {
    Group *g = p->g;
    for (int li = 0; li < p->nlists; li++) {
        DList *l = p->lists[li];
        for (int i = 0; i < l->n; i++) {
            Item *it = l->it[i];
            if (!it->changed && !it->force) continue;
            it->changed = it->force = 0;
            if (!g->dead && g->fn[EV_ITEMUPDATE])
                ((ItemUpdateFn)g->fn[EV_ITEMUPDATE])(g->sink[EV_ITEMUPDATE], hnd(p), hnd(l), hnd(it));
        }
    }
}

/* ---------------------------------------------------------------- exported: library */

API const char *GetLibGUID(void) { return "F3C093C0-035B-4C33-BB28-C1FDE270D3B5"; }

/* ---------------------------------------------------------------- exported: project group */

API int OIProjectGroupCreate(H *h) {
    Group *g = calloc(1, sizeof *g);
    g->h.kind = K_GROUP;
    *h = hnd(g);
    return 1;
}

API int OIProjectGroupDestroy(H h) {
    Group *g = obj(h, K_GROUP);
    if (!g || g->dead) return 1;
    for (int i = 0; i < g->n; i++) close_link(g->prj[i]);
    g->dead = 1;
    return 1;
}

static PList *plist_new(void) { PList *l = calloc(1, sizeof *l); l->h.kind = K_PLIST; l->sel = -1; return l; }

API int OIProjectGroupIOIProjectGroupAddProject(H h, H *out) {
    Group *g = obj(h, K_GROUP);
    if (!g || g->dead || !out) return 0;
    Project *p = calloc(1, sizeof *p);
    p->h.kind = K_PROJECT; p->g = g;
    p->drivers = plist_new(); p->protocols = plist_new(); p->codecs = plist_new(); p->loaders = plist_new();
    p->status = CS_DISCONNECTED; p->sock = -1;
    p->rx = malloc(65536);
    g->prj = realloc(g->prj, (g->n + 1) * sizeof *g->prj);
    g->prj[g->n++] = p;
    *out = hnd(p);
    return 1;
}

API int OIProjectGroupIOIProjectGroupFinalize(H h) { return obj(h, K_GROUP) != NULL; }

API int OIProjectGroupIOIProjectGroupLocalizationLoad(H h, const char *xml) {
    Group *g = obj(h, K_GROUP);
    if (!g) return 0;
    loc_load(&g->loc, xml);
    return 1;
}

API int OIProjectGroupIOIProjectGroupRunPeriodic(H h) {
    Group *g = obj(h, K_GROUP);
    if (!g) return 0;
    for (int i = 0; i < g->n && !g->dead; i++) {
        run_link(g->prj[i]);
        fire_item_updates(g->prj[i]);
    }
    return 1;
}

#define EVENT_SETTER(name, idx) \
    API int SetOIProjectGroupIOIProjectGroupEvents##name(H h, H sink, void *fn) { \
        Group *g = obj(h, K_GROUP); \
        if (!g) return 0; \
        g->sink[idx] = sink; g->fn[idx] = fn; \
        return 1; \
    }
EVENT_SETTER(OnCmdConnect, EV_CONNECT)
EVENT_SETTER(OnCmdDisconnect, EV_DISCONNECT)
EVENT_SETTER(OnCmdDownload, EV_DOWNLOAD)
EVENT_SETTER(OnCmdRead, EV_READ)
EVENT_SETTER(OnCmdReset, EV_RESET)
EVENT_SETTER(OnCmdResetToBoot, EV_RESETTOBOOT)
EVENT_SETTER(OnCmdTargetInfo, EV_TARGETINFO)
EVENT_SETTER(OnCmdUploadDebugInfo, EV_UPLOADDI)
EVENT_SETTER(OnCmdWrite, EV_WRITE)
EVENT_SETTER(OnCmdWriteAndWait, EV_WRITEANDWAIT)
EVENT_SETTER(OnCmdWriteAllParams, EV_WRITEALLPARAMS)
EVENT_SETTER(OnError, EV_ERROR)
EVENT_SETTER(OnProgress, EV_PROGRESS)
EVENT_SETTER(OnItemUpdate, EV_ITEMUPDATE)
EVENT_SETTER(OnTargetLoginRequest, EV_LOGIN)

/* ---------------------------------------------------------------- exported: project */

API int OIProjectDestroy(H h) { (void)h; return 1; }  /* projects are owned by their group */

API int OIProjectIOIProjectAddDataItems(H h, H *out) {
    Project *p = obj(h, K_PROJECT);
    if (!p || !out) return 0;
    DList *l = calloc(1, sizeof *l);
    l->h.kind = K_DLIST; l->prj = p;
    p->lists = realloc(p->lists, (p->nlists + 1) * sizeof *p->lists);
    p->lists[p->nlists++] = l;
    *out = hnd(l);
    return 1;
}

API int OIProjectIOIProjectCmdConnect(H h) {
    Project *p = obj(h, K_PROJECT);
    if (!p || p->g->dead) return 0;
    Plugin *d = (p->drivers->sel >= 0 && p->drivers->sel < p->drivers->n) ? &p->drivers->p[p->drivers->sel] : NULL;
    close_link(p);
    p->connstr[0] = 0;
    if (d && d->configured) snprintf(p->connstr, sizeof p->connstr, "%s:%d", d->addr, d->port);
    p->status = CS_CONNECTING;
    p->frc = 0; p->was_connected = 0; p->error_sent = 0; p->blocked = 0;
    p->first_done = 0; p->cycle_start = 0;
    return 1;
}

API int OIProjectIOIProjectCmdDisconnect(H h) {
    Project *p = obj(h, K_PROJECT);
    if (!p) return 0;
    close_link(p);
    p->status = CS_DISCONNECTED;
    if (p->progress_open) fire_progress(p, PE_STOP, p->cycle_read);
    return 1;
}

API int OIProjectGetIOIProjectConnectionFRC(H h, int *v) {
    Project *p = obj(h, K_PROJECT);
    if (!p || !v) return 0;
    *v = p->frc;
    return 1;
}

API int OIProjectGetIOIProjectConnectionStatus(H h, int *v) {
    Project *p = obj(h, K_PROJECT);
    if (!p || !v) return 0;
    *v = p->status;
    return 1;
}

API int OIProjectGetIOIProjectConnectionString(H h, char *buf, int *len) {
    Project *p = obj(h, K_PROJECT);
    return p ? strout(p->connstr, buf, len) : 0;
}

#define PLUGIN_LIST_GETTER(name, field) \
    API int OIProjectGetIOIProject##name(H h, H *v) { \
        Project *p = obj(h, K_PROJECT); \
        if (!p || !v) return 0; \
        *v = hnd(p->field); \
        return 1; \
    }
PLUGIN_LIST_GETTER(Drivers, drivers)
PLUGIN_LIST_GETTER(Protocols, protocols)
PLUGIN_LIST_GETTER(ApplicationCodecs, codecs)
PLUGIN_LIST_GETTER(DebugInfoLoaders, loaders)

/* ---------------------------------------------------------------- exported: plug-in list */

API int OIPluginListDestroy(H h) { (void)h; return 1; }  /* plug-in lists are owned by their project */

/* A name without '/' is loaded from the directory this library was loaded from. */
API int OIPluginListIOIPluginListAdd(H h, const char *path, int *index) {
    PList *l = obj(h, K_PLIST);
    if (!l || !path || !path[0] || !index) return 0;
    char full[4096];
    Dl_info info;
    if (!strchr(path, '/') && dladdr((void *)GetLibGUID, &info) && info.dli_fname && strchr(info.dli_fname, '/')) {
        const char *slash = strrchr(info.dli_fname, '/');
        snprintf(full, sizeof full, "%.*s/%s", (int)(slash - info.dli_fname), info.dli_fname, path);
    } else {
        snprintf(full, sizeof full, "%s", path);
    }
    void *dl = dlopen(full, RTLD_NOW | RTLD_LOCAL);
    if (!dl) return 0;
    const char *base = strrchr(full, '/') ? strrchr(full, '/') + 1 : full;
    if (!strncmp(base, "lib", 3)) base += 3;
    l->p = realloc(l->p, (l->n + 1) * sizeof *l->p);
    Plugin *pl = &l->p[l->n];
    memset(pl, 0, sizeof *pl);
    pl->path = sdup(full); pl->dl = dl;
    pl->id = strndup(base, strcspn(base, "."));
    *index = l->n++;
    return 1;
}

API int OIPluginListIOIPluginListSelect(H h, int index, int *result) {
    PList *l = obj(h, K_PLIST);
    if (!l || !result) return 0;
    *result = index >= 0 && index < l->n;
    if (*result) l->sel = index;
    return 1;
}

/* Driver configuration: <drvlan-udp><IPAddress>127.0.0.1</IPAddress><Port>50000</Port></drvlan-udp> */
static int xml_field(const char *xml, const char *tag, char *out, size_t size) {
    char open[64], close[64];
    snprintf(open, sizeof open, "<%s>", tag);
    snprintf(close, sizeof close, "</%s>", tag);
    const char *a = strstr(xml, open), *b;
    if (!a || !(b = strstr(a += strlen(open), close)) || (size_t)(b - a) >= size) return 0;
    while (a < b && (*a == ' ' || *a == '\n' || *a == '\r' || *a == '\t')) a++;
    while (b > a && (b[-1] == ' ' || b[-1] == '\n' || b[-1] == '\r' || b[-1] == '\t')) b--;
    memcpy(out, a, b - a); out[b - a] = 0;
    return 1;
}

API int OIPluginListIOIPluginListLoadConfig(H h, int index, const char *xml, int *result) {
    PList *l = obj(h, K_PLIST);
    if (!l || !result || index < 0 || index >= l->n) return 0;
    Plugin *pl = &l->p[index];
    char addr[64], port[16];
    *result = 0;
    if (xml && xml_field(xml, "IPAddress", addr, sizeof addr) && xml_field(xml, "Port", port, sizeof port)) {
        snprintf(pl->addr, sizeof pl->addr, "%s", addr);
        pl->port = atoi(port);
        pl->configured = 1;
        *result = 1;
    }
    return 1;
}

API int OIPluginListIOIPluginListLocalizationLoad(H h, int index, const char *xml, int *result) {
    PList *l = obj(h, K_PLIST);
    if (!l || !result || index < 0 || index >= l->n) return 0;
    *result = loc_load(&l->p[index].loc, xml);
    return 1;
}

API int OIPluginListGetIOIPluginListCount(H h, int *v) {
    PList *l = obj(h, K_PLIST);
    if (!l || !v) return 0;
    *v = l->n;
    return 1;
}

API int OIPluginListGetIOIPluginListId(H h, int index, char *buf, int *len) {
    PList *l = obj(h, K_PLIST);
    if (!l || index < 0 || index >= l->n) return 0;
    return strout(l->p[index].id, buf, len);
}

/* ---------------------------------------------------------------- exported: data item list */

API int OIDataItemListDestroy(H h) { (void)h; return 1; }  /* item lists are owned by their project */

API int OIDataItemListIOIDataItemListAddItem(H h, H *out) {
    DList *l = obj(h, K_DLIST);
    if (!l || !out) return 0;
    Item *it = calloc(1, sizeof *it);
    it->h.kind = K_ITEM; it->list = l;
    it->title = sdup(""); it->symbol = sdup(""); it->units = sdup(""); it->cunit = sdup("");
    it->mult = 1; it->digits = 0;
    item_resize(it, 1);
    if (l->n == l->cap) { l->cap = l->cap ? l->cap * 2 : 64; l->it = realloc(l->it, l->cap * sizeof *l->it); }
    l->it[l->n++] = it;
    *out = hnd(it);
    return 1;
}

API int OIDataItemListIOIDataItemListForceUpdate(H h) {
    DList *l = obj(h, K_DLIST);
    if (!l) return 0;
    for (int i = 0; i < l->n; i++) l->it[i]->force = 1;
    return 1;
}

API int OIDataItemListIOIDataItemListIndexOf(H h, H item, int *index) {
    DList *l = obj(h, K_DLIST);
    if (!l || !index) return 0;
    *index = -1;
    for (int i = 0; i < l->n; i++) if (hnd(l->it[i]) == item) { *index = i; break; }
    return 1;
}

API int OIDataItemListIOIDataItemListResetDataReceived(H h) {
    DList *l = obj(h, K_DLIST);
    if (!l) return 0;
    l->received = 0;
    for (int i = 0; i < l->n; i++) l->it[i]->received = 0;
    return 1;
}

API int OIDataItemListGetIOIDataItemListCount(H h, int *v) {
    DList *l = obj(h, K_DLIST);
    if (!l || !v) return 0;
    *v = l->n;
    return 1;
}

API int OIDataItemListGetIOIDataItemListDataReceived(H h, int *v) {
    DList *l = obj(h, K_DLIST);
    if (!l || !v) return 0;
    *v = l->received;
    return 1;
}

API int OIDataItemListGetIOIDataItemListItem(H h, int index, H *v) {
    DList *l = obj(h, K_DLIST);
    if (!l || !v || index < 0 || index >= l->n) return 0;
    *v = hnd(l->it[index]);
    return 1;
}

/* ---------------------------------------------------------------- exported: data item */

API int OIDataItemDestroy(H h) { (void)h; return 1; }  /* items are owned by their list */

API int OIDataItemIOIDataItemForceUpdate(H h) {
    Item *it = obj(h, K_ITEM);
    if (!it) return 0;
    it->force = 1;
    return 1;
}

API int OIDataItemIOIDataItemResetDataReceived(H h) {
    Item *it = obj(h, K_ITEM);
    if (!it) return 0;
    it->received = 0;
    return 1;
}

API int OIDataItemGetIOIDataItemDataReceived(H h, int *v) {
    Item *it = obj(h, K_ITEM);
    if (!it || !v) return 0;
    *v = it->received;
    return 1;
}

#define ITEM_STRING(name, field) \
    API int OIDataItemGetIOIDataItem##name(H h, char *buf, int *len) { \
        Item *it = obj(h, K_ITEM); \
        return it ? strout(it->field, buf, len) : 0; \
    } \
    API int OIDataItemSetIOIDataItem##name(H h, const char *s) { \
        Item *it = obj(h, K_ITEM); \
        if (!it) return 0; \
        setstr(&it->field, s); \
        return 1; \
    }
ITEM_STRING(Title, title)
ITEM_STRING(FullSymbol, symbol)
ITEM_STRING(Symbol, symbol)
ITEM_STRING(Units, units)
ITEM_STRING(CompileUnit, cunit)

#define ITEM_SCALAR(name, type, field) \
    API int OIDataItemGetIOIDataItem##name(H h, type *v) { \
        Item *it = obj(h, K_ITEM); \
        if (!it || !v) return 0; \
        *v = (type)it->field; \
        return 1; \
    } \
    API int OIDataItemSetIOIDataItem##name(H h, type v) { \
        Item *it = obj(h, K_ITEM); \
        if (!it) return 0; \
        it->field = v; \
        return 1; \
    }
ITEM_SCALAR(Format, int, format)
ITEM_SCALAR(DataType, int, type)
ITEM_SCALAR(Usage, int, usage)
ITEM_SCALAR(Digits, int, digits)
ITEM_SCALAR(Multiplier, double, mult)
ITEM_SCALAR(Offset, double, offset)

API int OIDataItemGetIOIDataItemCount(H h, int *v) {
    Item *it = obj(h, K_ITEM);
    if (!it || !v) return 0;
    *v = item_count(it);
    return 1;
}

API int OIDataItemSetIOIDataItemCount(H h, int v) {
    Item *it = obj(h, K_ITEM);
    if (!it) return 0;
    item_resize(it, v);
    return 1;
}

/* Raw values: Value and ValueAsInt are element 0, Values(i) element i. */
static Item *elem(H h, int i) { Item *it = obj(h, K_ITEM); return it && i >= 0 && i < item_count(it) ? it : NULL; }

API int OIDataItemGetIOIDataItemValues(H h, int i, double *v) {
    Item *it = elem(h, i);
    if (!it || !v) return 0;
    *v = it->v[i];
    return 1;
}
API int OIDataItemSetIOIDataItemValues(H h, int i, double v) {
    Item *it = elem(h, i);
    if (!it) return 0;
    it->v[i] = v;
    return 1;
}
API int OIDataItemGetIOIDataItemValuesAsInt(H h, int i, int64_t *v) {
    Item *it = elem(h, i);
    if (!it || !v) return 0;
    *v = (int64_t)llround(it->v[i]);
    return 1;
}
API int OIDataItemSetIOIDataItemValuesAsInt(H h, int i, int64_t v) {
    Item *it = elem(h, i);
    if (!it) return 0;
    it->v[i] = (double)v;
    return 1;
}
API int OIDataItemGetIOIDataItemValuesAsText(H h, int i, char *buf, int *len) {
    Item *it = elem(h, i);
    return it ? text_out(it, 0, i, buf, len) : 0;
}
API int OIDataItemSetIOIDataItemValuesAsText(H h, int i, const char *s) {
    Item *it = elem(h, i);
    if (!it) return 0;
    text_in(it, i, s);
    return 1;
}
API int OIDataItemGetIOIDataItemValue(H h, double *v) { return OIDataItemGetIOIDataItemValues(h, 0, v); }
API int OIDataItemSetIOIDataItemValue(H h, double v) { return OIDataItemSetIOIDataItemValues(h, 0, v); }
API int OIDataItemGetIOIDataItemValueAsInt(H h, int64_t *v) { return OIDataItemGetIOIDataItemValuesAsInt(h, 0, v); }
API int OIDataItemSetIOIDataItemValueAsInt(H h, int64_t v) { return OIDataItemSetIOIDataItemValuesAsInt(h, 0, v); }
API int OIDataItemGetIOIDataItemValueAsText(H h, char *buf, int *len) { return OIDataItemGetIOIDataItemValuesAsText(h, 0, buf, len); }
API int OIDataItemSetIOIDataItemValueAsText(H h, const char *s) { return OIDataItemSetIOIDataItemValuesAsText(h, 0, s); }

API int OIDataItemGetIOIDataItemAllValuesAsText(H h, char *buf, int *len) {
    Item *it = obj(h, K_ITEM);
    return it ? text_out(it, 1, 0, buf, len) : 0;
}
API int OIDataItemSetIOIDataItemAllValuesAsText(H h, const char *s) {
    Item *it = obj(h, K_ITEM);
    if (!it) return 0;
    text_in(it, 0, s);
    return 1;
}
