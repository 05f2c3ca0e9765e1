/*
 * Stand-in code (not the product's): the ideal-solution fluid that the stand-ins for the native
 * thermo libraries THPServer.dll (stubs/THPServer) and SCThermoAccess.dll (stubs/SCThermoAccess)
 * compute with. It holds no component data of its own: each component's constants come with the
 * fluid the caller hands over (the server's fluid XML, <Component><Name>..</Name>
 * <Property Name="TC">..</Property>...), in the units the server works in: TC in K, PC in kPa,
 * ACENTRIC, MW in kg/kmol and CP (ideal-gas heat capacity) in kJ/(kmol K), or, where the fluid
 * does not give them, from correlations or the component's user library (.lb1).
 * A constant the fluid does not give comes, for a petroleum component (<Type>Petro</Type>, with
 * its normal boiling point NBP in K, its specific gravity SG60F and its MW), from the published
 * correlations for petroleum fractions: Riazi-Daubert (1980) for TC, PC (and MW when not given),
 * Edmister (1958) for ACENTRIC, Lee-Kesler (Kesler and Lee 1976) for CP at 298.15 K; for a
 * component of a user library (<Bank>LIB:BANK</Bank>, <LibraryName>) from that library, LIB.lb1
 * in the thermo's user-library folder (the <userlib> of THPServer.dll.config, relative to that
 * file, which lies beside this library or in the folder above it): its fixed data (MW, TC, PC,
 * ACENTRIC, else Edmister from its NBP) and its ideal-gas heat capacity polynomial in K and
 * kJ/(kmol K), taken at 298.15 K.
 *
 * Relations: ideal gas and ideal solution (Raoult), with each component's vapour pressure from
 * its critical point and acentric factor, ln(Psat/Pc) = 5.373 (1 + w) (1 - Tc/T), so that
 * K = Psat/P (the Wilson K-value); enthalpies are ideal-gas Cp (T - 298.15 K) for the vapour and
 * that less the latent heat R * 5.373 (1 + w) Tc (Clausius-Clapeyron on the same vapour
 * pressure) for the liquid.
 */
#ifndef IDEAL_FLUID_H
#define IDEAL_FLUID_H

#ifndef _GNU_SOURCE
#define _GNU_SOURCE /* dladdr */
#endif
#include <ctype.h>
#include <dlfcn.h>
#include <libgen.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define IF_MAX_COMPONENTS 64
#define IF_R 8.31446261815324 /* kJ/(kmol K) */
#define IF_TREF 298.15

/* The constants the relations use, then what a petroleum component is characterised from. */
enum { IF_TC, IF_PC, IF_ACENTRIC, IF_MW, IF_CP, IF_CONSTANTS, IF_NBP = IF_CONSTANTS, IF_SG, IF_PROPERTIES };
static const char *const if_constant_names[IF_PROPERTIES] = { "TC", "PC", "ACENTRIC", "MW", "CP", "NBP", "SG60F" };

typedef struct {
    char name[128];
    double value[IF_PROPERTIES];
    int has[IF_PROPERTIES];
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

#define IF_UNDEF (-1e35) /* below this a library holds no value */

static inline void if_set(if_component *c, int k, double value)
{
    if (!c->has[k]) {
        c->value[k] = value;
        c->has[k] = 1;
    }
}

/* Edmister: w = 3/7 log10(Pc/1 atm)/(Tc/Tb - 1) - 1. */
static inline void if_edmister(if_component *c)
{
    if (c->has[IF_NBP] && c->has[IF_TC] && c->has[IF_PC]) {
        if_set(c, IF_ACENTRIC, 3.0 / 7.0 * log10(c->value[IF_PC] / 101.325) / (c->value[IF_TC] / c->value[IF_NBP] - 1.0) - 1.0);
    }
}

/* A petroleum fraction from Tb (K) and SG: Riazi-Daubert Tc = 19.06232 Tb^0.58848 SG^0.3596 K,
 * Pc = 5.53027e9 Tb^-2.3125 SG^2.3201 kPa, MW = 1.6607e-4 Tb^2.1962 SG^-1.0164; Edmister's w;
 * Lee-Kesler Cp = A0 + A1 T + A2 T^2 Btu/(lb R) (T in R) with the Watson factor Kw = Tb(R)^1/3/SG. */
static inline void if_characterise(if_component *c)
{
    double tb = c->value[IF_NBP], sg = c->value[IF_SG], t = 1.8 * IF_TREF, kw, w, cf, cp;
    if_set(c, IF_MW, 1.6607e-4 * pow(tb, 2.1962) * pow(sg, -1.0164));
    if_set(c, IF_TC, 19.06232 * pow(tb, 0.58848) * pow(sg, 0.3596));
    if_set(c, IF_PC, 5.53027e9 * pow(tb, -2.3125) * pow(sg, 2.3201));
    if_edmister(c);
    w = c->value[IF_ACENTRIC];
    kw = cbrt(1.8 * tb) / sg;
    cf = pow((12.8 - kw) * (10.0 - kw) / (10.0 * w), 2);
    cp = -0.33886 + 0.02827 * kw - 0.26105 * cf + 0.59332 * w * cf
         + (-(0.9291 - 1.1543 * kw + 0.0368 * kw * kw) + cf * (4.56 - 9.48 * w)) * 1e-4 * t
         + (-1.6658 + cf * (0.536 - 0.6828 * w)) * 1e-7 * t * t;
    if_set(c, IF_CP, 4.1868 * cp * c->value[IF_MW]);
}

static inline char *if_read_file(const char *path)
{
    FILE *fp = fopen(path, "rb");
    char *text;
    long n;
    if (fp == NULL) {
        return NULL;
    }
    fseek(fp, 0, SEEK_END);
    n = ftell(fp);
    rewind(fp);
    text = malloc((size_t)n + 1);
    n = (long)fread(text, 1, (size_t)n, fp);
    text[n] = 0;
    fclose(fp);
    return text;
}

/* The value of the attribute name="..." of the tag that starts at p. */
static inline int if_attribute(const char *p, const char *name, char *out, size_t size)
{
    char key[64];
    const char *gt = strchr(p, '>'), *a, *b;
    snprintf(key, sizeof key, " %s=\"", name);
    a = strstr(p, key);
    if (a == NULL || gt == NULL || a > gt) {
        return 0;
    }
    a += strlen(key);
    b = strchr(a, '"');
    if (b == NULL || b > gt) {
        return 0;
    }
    snprintf(out, size, "%.*s", (int)(b - a), a);
    return 1;
}

/* Whether the library component at p is called name: its Name or one of its Alias keys. */
static inline int if_is_named(const char *p, const char *name)
{
    char value[512], *key, *rest;
    if (if_attribute(p, "Name", value, sizeof value) && strcasecmp(value, name) == 0) {
        return 1;
    }
    if (!if_attribute(p, "Alias", value, sizeof value)) {
        return 0;
    }
    for (key = strtok_r(value, ",", &rest); key != NULL; key = strtok_r(NULL, ",", &rest)) {
        if (strcasecmp(key, name) == 0) {
            return 1;
        }
    }
    return 0;
}

/* The values of the component's <Data Key="key"> between from and to, at most max. */
static inline int if_data(const char *from, const char *to, const char *key, double *v, int max)
{
    char tag[64];
    const char *p, *end;
    int n = 0;
    snprintf(tag, sizeof tag, "<Data Key=\"%s\"", key);
    p = strstr(from, tag);
    end = p == NULL ? NULL : strstr(p, "</Data>");
    if (p == NULL || p > to || end == NULL || end > to) {
        return 0;
    }
    for (p = strstr(p, "<V>"); p != NULL && p < end && n < max; p = strstr(p + 3, "<V>")) {
        v[n++] = strtod(p + 3, NULL);
    }
    return n;
}

/* The thermo's user-library folder: <userlib> of THPServer.dll.config, beside this library or in
 * the folder above it, relative to that file. */
static inline int if_userlib(char *out, size_t size)
{
    Dl_info info;
    char file[4096], dir[4096], path[4200], value[1024], *text;
    if (!dladdr((void *)if_userlib, &info) || info.dli_fname == NULL) {
        return 0;
    }
    snprintf(file, sizeof file, "%s", info.dli_fname);
    snprintf(dir, sizeof dir, "%s", dirname(file));
    for (int up = 0; up < 2; up++) {
        snprintf(path, sizeof path, up ? "%s/../THPServer.dll.config" : "%s/THPServer.dll.config", dir);
        if ((text = if_read_file(path)) != NULL) {
            int found = if_element_text(text, text + strlen(text), "userlib", value, sizeof value);
            free(text);
            if (found) {
                snprintf(out, size, value[0] == '/' ? "%.0s%s" : "%s/%s", dirname(path), value);
                return 1;
            }
        }
    }
    return 0;
}

/* The constants of component c, called libraryName (its <LibraryName>, when not empty) or c->name,
 * in the bank LIB:BANK of the user library LIB.lb1 (the component library's XML): the fixed data
 * MW, TC, PC, ACENTRIC and NBP (at 0, 1, 2, 5 and 8) and the ideal-gas heat capacity
 * (temperature-dependent data 13: equation, T unit, unit, log basis, molar basis, count, bounds,
 * coefficients) when it is a polynomial in K and J/(mol K). */
static inline int if_library_component(const char *bank, const char *libraryName, if_component *c, char *err, size_t errSize)
{
    char folder[4096], path[4400], lib[256], *colon, *text;
    const char *b, *end, *p = NULL;
    double v[64];
    int n;
    snprintf(lib, sizeof lib, "%s", bank);
    if ((colon = strchr(lib, ':')) == NULL || !if_userlib(folder, sizeof folder)) {
        snprintf(err, errSize, "Component %s: bank %s is not LIB:BANK of the user libraries THPServer.dll.config names.", c->name, bank);
        return 0;
    }
    *colon = 0;
    snprintf(path, sizeof path, "%s/%s.lb1", folder, lib);
    if ((text = if_read_file(path)) == NULL) {
        snprintf(err, errSize, "Component %s: no user library %s.", c->name, path);
        return 0;
    }
    for (b = strstr(text, "<Bank "); b != NULL; b = strstr(b + 1, "<Bank ")) {
        char type[32], bankName[128];
        if (if_attribute(b, "Type", type, sizeof type) && strcmp(type, "PURECOMP") == 0 &&
            if_attribute(b, "Name", bankName, sizeof bankName) && strcasecmp(bankName, colon + 1) == 0) {
            break;
        }
    }
    end = b == NULL ? NULL : strstr(b, "</Bank>");
    for (p = b; end != NULL && (p = strstr(p + 1, "<Component ")) != NULL && p < end;) {
        if ((*libraryName && if_is_named(p, libraryName)) || if_is_named(p, c->name)) {
            break;
        }
    }
    if (end == NULL || p == NULL || p >= end) {
        snprintf(err, errSize, "Component %s is not in bank %s of %s.", c->name, bank, path);
        free(text);
        return 0;
    }
    end = strstr(p, "</Component>");
    n = if_data(p, end, "FIXED", v, 64);
    for (int k = 0, at[] = { IF_MW, 0, IF_TC, 1, IF_PC, 2, IF_ACENTRIC, 5, IF_NBP, 8 }; k < 10; k += 2) {
        if (at[k + 1] < n && v[at[k + 1]] > IF_UNDEF) {
            if_set(c, at[k], v[at[k + 1]]);
        }
    }
    if_edmister(c);
    n = if_data(p, end, "TEMPDEP:13", v, 64);
    if (n > 8 && v[0] == 1 && v[1] == 10 && v[2] == 30010 && v[4] == 1) {
        double cp = 0, tk = 1;
        for (int i = 8; i < n && i < 8 + (int)v[5]; i++, tk *= IF_TREF) {
            cp += v[i] * tk;
        }
        if_set(c, IF_CP, cp);
    }
    free(text);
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
            for (i = 0; i < IF_PROPERTIES; i++) {
                if (strcmp(key, if_constant_names[i]) == 0) {
                    c->value[i] = strtod(gt + 1, NULL);
                    c->has[i] = 1;
                }
            }
        }
        if (c->has[IF_NBP] && c->has[IF_SG]) {
            if_characterise(c);
        } else {
            char bank[256], libraryName[128] = "";
            int k = 0;
            while (k < IF_CONSTANTS && c->has[k]) {
                k++;
            }
            if (k < IF_CONSTANTS && if_element_text(p, end, "Bank", bank, sizeof bank)) {
                if_element_text(p, end, "LibraryName", libraryName, sizeof libraryName);
                if (!if_library_component(bank, libraryName, c, err, errSize)) {
                    return 0;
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
                snprintf(err, errSize, "Component %s has no %s: the thermo stand-in takes TC, PC, ACENTRIC, MW and CP from the fluid, a petroleum component's NBP and SG60F or its user library.",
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
