/*
 * Stand-in for the device (the energy manager the app watches). It listens on 127.0.0.1 at the
 * given UDP port and answers the read requests of the stand-in runtime (stubs/oi-runtime) from a
 * values file the user writes:
 *
 *   device PORT VALUESFILE
 *
 * Values file: one variable a line, "full-symbol value...": numbers (several for an array) or a
 * quoted "text" for a byte string; '#' starts a comment line, blank lines are ignored. A symbol
 * that is not in the file reads 0. The file is read again when it changes, so edited values
 * reach the app.
 *
 * Protocol: request "R <seq> <symbol> <symbol> ...", answer "A <seq>\n<symbol> <value>...\n...";
 * text is answered as its byte codes.
 */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <netinet/in.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/stat.h>

typedef struct { char *symbol, *values; int line; } Var;

static Var *vars;
static int nvars;
static struct stat loaded;

static int by_symbol(const void *a, const void *b) {
    const Var *x = a, *y = b;
    int c = strcmp(x->symbol, y->symbol);
    return c ? c : x->line - y->line;
}

/* Turns the rest of a line into the answer's values: numbers as written, text as byte codes. */
static char *parse_values(char *s) {
    size_t cap = strlen(s) * 4 + 8, n = 0;
    char *out = malloc(cap);
    out[0] = 0;
    for (;;) {
        s += strspn(s, " \t\r\n");
        if (!*s) break;
        if (*s == '"') {
            for (s++; *s && *s != '"'; s++) {
                if (*s == '\\' && s[1]) s++;
                n += snprintf(out + n, cap - n, "%s%u", n ? " " : "", (unsigned char)*s);
            }
            if (*s == '"') s++;
            continue;
        }
        char *end;
        size_t len = strcspn(s, " \t\r\n");
        strtod(s, &end);
        if (end == s + len)
            n += snprintf(out + n, cap - n, "%s%.*s", n ? " " : "", (int)len, s);
        else
            fprintf(stderr, "device: ignoring '%.*s' (not a number)\n", (int)len, s);
        s += len;
    }
    if (!n) strcpy(out, "0");
    return out;
}

static void load(const char *path) {
    for (int i = 0; i < nvars; i++) { free(vars[i].symbol); free(vars[i].values); }
    nvars = 0;
    FILE *f = fopen(path, "r");
    if (!f) { fprintf(stderr, "device: cannot read %s, all values read 0\n", path); return; }
    char *line = NULL;
    size_t size = 0;
    int cap = 0, number = 0;
    while (getline(&line, &size, f) > 0) {
        char *s = line + strspn(line, " \t\r\n");
        number++;
        if (!*s || *s == '#') continue;
        size_t len = strcspn(s, " \t\r\n");
        if (nvars == cap) { cap = cap ? cap * 2 : 256; vars = realloc(vars, cap * sizeof *vars); }
        vars[nvars].symbol = strndup(s, len);
        vars[nvars].values = parse_values(s + len);
        vars[nvars].line = number;
        nvars++;
    }
    free(line);
    fclose(f);
    qsort(vars, nvars, sizeof *vars, by_symbol);
}

/* Reloads the values file when its size or modification time changed. */
static void refresh(const char *path) {
    struct stat st;
    if (stat(path, &st) != 0) memset(&st, 0, sizeof st);
    if (st.st_size == loaded.st_size && st.st_mtim.tv_sec == loaded.st_mtim.tv_sec
        && st.st_mtim.tv_nsec == loaded.st_mtim.tv_nsec && vars) return;
    loaded = st;
    load(path);
    if (!vars) vars = malloc(sizeof *vars);
}

/* The values of a symbol; a symbol given twice takes its last line. */
static const char *lookup(const char *symbol) {
    int lo = 0, hi = nvars - 1, found = -1;
    while (lo <= hi) {
        int mid = (lo + hi) / 2, c = strcmp(vars[mid].symbol, symbol);
        if (c == 0) { found = mid; lo = mid + 1; } else if (c < 0) lo = mid + 1; else hi = mid - 1;
    }
    return found < 0 ? "0" : vars[found].values;
}

int main(int argc, char **argv) {
    if (argc != 3) { fprintf(stderr, "usage: %s PORT VALUESFILE\n", argv[0]); return 2; }
    int port = atoi(argv[1]);
    int sock = socket(AF_INET, SOCK_DGRAM, 0);
    struct sockaddr_in addr = { 0 };
    addr.sin_family = AF_INET;
    addr.sin_port = htons((unsigned short)port);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (port <= 0 || port > 65535 || sock < 0 || bind(sock, (struct sockaddr *)&addr, sizeof addr) != 0) {
        perror("device: cannot listen");
        return 1;
    }
    refresh(argv[2]);
    printf("listening on 127.0.0.1:%d\n", port);
    fflush(stdout);

    static char req[65536], ans[65536];
    for (;;) {
        struct sockaddr_in from;
        socklen_t fromlen = sizeof from;
        ssize_t n = recvfrom(sock, req, sizeof req - 1, 0, (struct sockaddr *)&from, &fromlen);
        if (n <= 0) continue;
        req[n] = 0;
        int seq, used;
        if (sscanf(req, "R %d%n", &seq, &used) != 1) continue;
        refresh(argv[2]);
        size_t len = (size_t)snprintf(ans, sizeof ans, "A %d\n", seq);
        for (char *sym = strtok(req + used, " \r\n"); sym; sym = strtok(NULL, " \r\n")) {
            const char *values = lookup(sym);
            if (len + strlen(sym) + strlen(values) + 3 >= sizeof ans) break;
            len += (size_t)snprintf(ans + len, sizeof ans - len, "%s %s\n", sym, values);
        }
        sendto(sock, ans, len, 0, (struct sockaddr *)&from, fromlen);
    }
}
