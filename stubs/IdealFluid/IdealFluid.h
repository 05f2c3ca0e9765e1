/*
 * Stand-in code (not the product's): the ideal-solution fluid that the stand-ins for the native
 * thermo libraries THPServer.dll (stubs/THPServer) and SCThermoAccess.dll (stubs/SCThermoAccess)
 * compute with. It holds no component data of its own: each component's constants come with the
 * fluid the caller hands over (the server's fluid XML, <Component><Name>..</Name>
 * <Property Name="TC">..</Property>...), in the units the server works in: TC in K, PC in kPa,
 * ACENTRIC, MW in kg/kmol and CP (ideal-gas heat capacity) in kJ/(kmol K).
 *
 * Relations: ideal gas and ideal solution (Raoult), with each component's vapour pressure from
 * its critical point and acentric factor, ln(Psat/Pc) = 5.373 (1 + w) (1 - Tc/T), so that
 * K = Psat/P (the Wilson K-value); enthalpies are ideal-gas Cp (T - 298.15 K) for the vapour and
 * that less the latent heat R * 5.373 (1 + w) Tc (Clausius-Clapeyron on the same vapour
 * pressure) for the liquid.
 */
#ifndef IDEAL_FLUID_H
#define IDEAL_FLUID_H

#include <ctype.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define IF_MAX_COMPONENTS 64
#define IF_R 8.31446261815324 /* kJ/(kmol K) */
#define IF_TREF 298.15

enum { IF_TC, IF_PC, IF_ACENTRIC, IF_MW, IF_CP, IF_CONSTANTS };
static const char *const if_constant_names[IF_CONSTANTS] = { "TC", "PC", "ACENTRIC", "MW", "CP" };

typedef struct {
    char name[128];
    double value[IF_CONSTANTS];
    int has[IF_CONSTANTS];
} if_component;

typedef struct {
    int n;
    if_component c[IF_MAX_COMPONENTS];
} if_fluid;

/* UTF-16 (what the marshaller hands over for LPWStr) to UTF-8; the caller frees the result. */
static inline char *if_from_utf16(const uint16_t *s)
{
    size_t n = 0, i, o = 0;
    char *out;
    if (s == NULL) {
        return calloc(1, 1);
    }
    while (s[n] != 0) {
        n++;
    }
    out = malloc(3 * n + 1);
    for (i = 0; i < n; i++) {
        unsigned c = s[i];
        if (c < 0x80) {
            out[o++] = (char)c;
        } else if (c < 0x800) {
            out[o++] = (char)(0xC0 | (c >> 6));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[o++] = (char)(0xE0 | (c >> 12));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[o] = 0;
    return out;
}

/* UTF-8 to UTF-16 into a buffer of `capacity` characters, always terminated. */
static inline void if_to_utf16(const char *s, uint16_t *out, int capacity)
{
    int o = 0;
    const unsigned char *p = (const unsigned char *)s;
    if (out == NULL || capacity <= 0) {
        return;
    }
    while (*p && o < capacity - 1) {
        unsigned c = *p++;
        if (c >= 0xE0 && p[0] && p[1]) {
            c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F);
            p += 2;
        } else if (c >= 0xC0 && p[0]) {
            c = ((c & 0x1F) << 6) | (p[0] & 0x3F);
            p += 1;
        }
        out[o++] = (uint16_t)c;
    }
    out[o] = 0;
}

/* The text of the first <tag>...</tag> between from and to, trimmed, into out. */
static inline int if_element_text(const char *from, const char *to, const char *tag, char *out, size_t size)
{
    char open[64], close[64];
    const char *a, *b;
    size_t len;
    snprintf(open, sizeof open, "<%s>", tag);
    snprintf(close, sizeof close, "</%s>", tag);
    a = strstr(from, open);
    if (a == NULL || a >= to) {
        return 0;
    }
    a += strlen(open);
    b = strstr(a, close);
    if (b == NULL || b > to) {
        return 0;
    }
    while (a < b && isspace((unsigned char)*a)) {
        a++;
    }
    while (b > a && isspace((unsigned char)b[-1])) {
        b--;
    }
    len = (size_t)(b - a) < size - 1 ? (size_t)(b - a) : size - 1;
    memcpy(out, a, len);
    out[len] = 0;
    return 1;
}

/* Reads the components of a fluid XML; 0 and a message in err when the fluid can't be used. */
static inline int if_parse(const char *xml, if_fluid *f, char *err, size_t errSize)
{
    const char *p = xml;
    f->n = 0;
    while ((p = strstr(p, "<Component")) != NULL) {
        const char *end, *q;
        if_component *c;
        char tail = p[10];
        if (tail != '>' && tail != ' ' && tail != '/') {
            p += 10; /* <Components> */
            continue;
        }
        end = strstr(p, "</Component>");
        if (end == NULL) {
            break;
        }
        if (f->n == IF_MAX_COMPONENTS) {
            snprintf(err, errSize, "The fluid has more than %d components.", IF_MAX_COMPONENTS);
            return 0;
        }
        c = &f->c[f->n];
        memset(c, 0, sizeof *c);
        if (!if_element_text(p, end, "Name", c->name, sizeof c->name)) {
            snprintf(err, errSize, "Component %d of the fluid has no name.", f->n + 1);
            return 0;
        }
        for (q = strstr(p, "<Property"); q != NULL && q < end; q = strstr(q + 1, "<Property")) {
            const char *name = strstr(q, "Name=");
            const char *gt = strchr(q, '>');
            char quote, key[32];
            size_t k = 0;
            int i;
            if (name == NULL || gt == NULL || name > gt) {
                continue;
            }
            quote = name[5];
            for (name += 6; *name && *name != quote && k < sizeof key - 1; name++) {
                key[k++] = (char)toupper((unsigned char)*name);
            }
            key[k] = 0;
            for (i = 0; i < IF_CONSTANTS; i++) {
                if (strcmp(key, if_constant_names[i]) == 0) {
                    c->value[i] = strtod(gt + 1, NULL);
                    c->has[i] = 1;
                }
            }
        }
        f->n++;
        p = end;
    }

    if (f->n == 0) {
        snprintf(err, errSize, "The fluid has no components.");
        return 0;
    }
    for (int i = 0; i < f->n; i++) {
        for (int k = 0; k < IF_CONSTANTS; k++) {
            if (!f->c[i].has[k]) {
                snprintf(err, errSize, "Component %s has no %s: the thermo stand-in takes TC, PC, ACENTRIC, MW and CP from the fluid.",
                         f->c[i].name, if_constant_names[k]);
                return 0;
            }
        }
        if (f->c[i].value[IF_TC] <= 0 || f->c[i].value[IF_PC] <= 0) {
            snprintf(err, errSize, "Component %s needs a positive TC and PC.", f->c[i].name);
            return 0;
        }
    }
    return 1;
}

static inline int if_find(const if_fluid *f, const char *name)
{
    for (int i = 0; i < f->n; i++) {
        if (strcmp(f->c[i].name, name) == 0) {
            return i;
        }
    }
    return -1;
}

/* A state the relations hold for: T > 0 K and P > 0 kPa. */
static inline int if_check_state(double T, double P, char *err, size_t errSize)
{
    if (!(T > 0) || !(P > 0) || isinf(T) || isinf(P)) {
        snprintf(err, errSize, "T = %g K, P = %g kPa is outside what the thermo accepts (T > 0 K, P > 0 kPa).", T, P);
        return 0;
    }
    return 1;
}

/* ln K = ln(Psat/P) of component i, and its T and P derivatives. */
static inline double if_lnk(const if_fluid *f, int i, double T, double P, double *dT, double *dP)
{
    const if_component *c = &f->c[i];
    double a = 5.373 * (1.0 + c->value[IF_ACENTRIC]);
    if (dT) {
        *dT = a * c->value[IF_TC] / (T * T);
    }
    if (dP) {
        *dP = -1.0 / P;
    }
    return log(c->value[IF_PC] / P) + a * (1.0 - c->value[IF_TC] / T);
}

static inline double if_h_vapour(const if_fluid *f, int i, double T)
{
    return f->c[i].value[IF_CP] * (T - IF_TREF);
}

static inline double if_latent_heat(const if_fluid *f, int i)
{
    return IF_R * 5.373 * (1.0 + f->c[i].value[IF_ACENTRIC]) * f->c[i].value[IF_TC];
}

/* Rachford-Rice at fixed vapour fraction V: sum z (K - 1) / (1 + V (K - 1)) over sum z. */
static inline double if_rr(const if_fluid *f, const double *z, double T, double P, double V)
{
    double s = 0, sz = 0;
    for (int i = 0; i < f->n; i++) {
        double K = exp(if_lnk(f, i, T, P, NULL, NULL));
        s += z[i] * (K - 1.0) / (1.0 + V * (K - 1.0));
        sz += z[i];
    }
    return s / sz;
}

/* Flash at T and P: vapour fraction and phase compositions (x = z/(1 + V(K-1)), y = K x), the
 * absent phase's composition being the incipient one. */
static inline void if_flash_tp(const if_fluid *f, const double *z, double T, double P, double *V, double *x, double *y)
{
    double lo = 0.0, hi = 1.0, v;
    if (if_rr(f, z, T, P, 0.0) <= 0.0) {
        v = 0.0; /* below the bubble point */
    } else if (if_rr(f, z, T, P, 1.0) >= 0.0) {
        v = 1.0; /* above the dew point */
    } else {
        for (int it = 0; it < 200 && hi - lo > 1e-15; it++) {
            v = 0.5 * (lo + hi);
            if (if_rr(f, z, T, P, v) > 0.0) {
                lo = v;
            } else {
                hi = v;
            }
        }
        v = 0.5 * (lo + hi);
    }
    for (int i = 0; i < f->n; i++) {
        double K = exp(if_lnk(f, i, T, P, NULL, NULL));
        x[i] = z[i] / (1.0 + v * (K - 1.0));
        y[i] = K * x[i];
    }
    *V = v;
}

/* The enthalpy of a phase of composition w (not necessarily normalised) at T. */
static inline double if_h_phase(const if_fluid *f, const double *w, double T, int liquid)
{
    double h = 0, s = 0;
    for (int i = 0; i < f->n; i++) {
        h += w[i] * (if_h_vapour(f, i, T) - (liquid ? if_latent_heat(f, i) : 0.0));
        s += w[i];
    }
    return h / s;
}

/* The temperature (zero of g, rising in T) or pressure (g falling in P) where the Rachford-Rice
 * sum at vapour fraction V vanishes, by bisection on its logarithm. */
static inline int if_solve_saturation(const if_fluid *f, const double *z, double V, double *T, double *P, int forTemperature)
{
    double lo = forTemperature ? log(1.0) : log(1e-12), hi = forTemperature ? log(1e5) : log(1e12);
    for (int it = 0; it < 300 && hi - lo > 1e-14; it++) {
        double mid = 0.5 * (lo + hi), g;
        if (forTemperature) {
            g = if_rr(f, z, exp(mid), *P, V);
        } else {
            g = -if_rr(f, z, *T, exp(mid), V);
        }
        if (g < 0) {
            lo = mid;
        } else {
            hi = mid;
        }
    }
    if (forTemperature) {
        *T = exp(0.5 * (lo + hi));
        return fabs(if_rr(f, z, *T, *P, V)) < 1e-8;
    }
    *P = exp(0.5 * (lo + hi));
    return fabs(if_rr(f, z, *T, *P, V)) < 1e-8;
}

#endif
