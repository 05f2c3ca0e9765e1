/*
 * Stand-in for the native thermo server THPServer.dll (and its debug build THPServerD.dll) that
 * 090's ThermoAccess calls, with only the entry points the project's code calls (ThermoAccess's
 * load and release, Root, FluidStateType, FluidState), and kernel32's LoadLibrary, which
 * ThermoAccess calls to load the server. Built with gcc into libTHPServer.so by
 * ThermoServer/ThermoServer.csproj; ThermoServer.dll.config maps the DLL names to it under Mono.
 *
 * A fluid-state type is made from the fluid the server hands over in the "config=" parameter
 * (stubs/IdealFluid: component constants from the fluid, a petroleum component's characterised
 * from its NBP, SG and MW by Riazi-Daubert, Edmister and Lee-Kesler, a user library component's
 * read from its library; ideal gas and ideal solution). Its fluid
 * state, for n components, has the variables
 *   T (K), P (kPa), H (kJ/kmol), VF, z[c], x[c], y[c], Hv, Hl (kJ/kmol), MW, MWv, MWl (kg/kmol), VFu, LF
 * and the 2n + 9 equations
 *   Balance[c]      z - (1 - VF) x - VF y = 0
 *   Equilibrium[c]  y - K(T, P) x = 0
 *   Phases          mid(VF, VF - 1, sum x - sum y) = 0   (VF = 0 with sum x >= sum y, VF = 1 with
 *                                                         sum x <= sum y, else sum x = sum y)
 *   VapourEnthalpy  Hv sum y - sum y hv(T) = 0
 *   LiquidEnthalpy  Hl sum x - sum x hl(T) = 0
 *   Enthalpy        H - VF Hv - (1 - VF) Hl = 0
 *   MolecularWeight MW - sum z MW = 0
 *   VapourMolecularWeight MWv sum y - sum y MW = 0
 *   LiquidMolecularWeight MWl sum x - sum x MW = 0
 *   UnboundedVapourFraction VFu - VF - sum y + sum x = 0   (VF in two phases, above 1 past the dew
 *                                                         point, below 0 short of the bubble point:
 *                                                         VFu = 1 is the dew point, where VF = 1 holds
 *                                                         for all vapour, and VFu = 0 the bubble point)
 *   LiquidFraction  LF - 1 + VF = 0
 * It solves itself (a flash) when z and one of the pairs (T, P), (H, P), (VF, P), (VF, T) are
 * known (VFu at 0 to 1 standing for VF). Derivatives are central differences of the residuals.
 */
#include "../IdealFluid/IdealFluid.h"

enum { SEV_NONE = 0, SEV_WARNING = 1, SEV_ERROR = 2 };

typedef struct {
    if_fluid fluid;
    char error[512];
    int severity;
} thp_type;

typedef struct {
    thp_type *type;
    int n, nvar, neq;
    double *v;
    char error[512];
    int severity;
} thp_state;

static char server_error[512];
static int server_severity;
static int thermo_root;

#define IT 0
#define IP 1
#define IH 2
#define IVF 3
#define IZ(s, i) (4 + (i))
#define IX(s, i) (4 + (s)->n + (i))
#define IY(s, i) (4 + 2 * (s)->n + (i))
#define IHV(s) (4 + 3 * (s)->n)
#define IHL(s) (5 + 3 * (s)->n)
#define IMW(s) (6 + 3 * (s)->n)
#define IMWV(s) (7 + 3 * (s)->n)
#define IMWL(s) (8 + 3 * (s)->n)
#define IVFU(s) (9 + 3 * (s)->n)
#define ILF(s) (10 + 3 * (s)->n)

static int set_error(char *buffer, int *severity, int value, const char *message)
{
    snprintf(buffer, 512, "%s", message);
    *severity = value;
    return value;
}

static int error_strlen(const char *error, int severity, int *length)
{
    *length = (int)strlen(error) + 1;
    return severity;
}

/* kernel32's LoadLibrary, which ThermoAccess calls for THPServer.dll: the server is this library. */
void *LoadLibrary(const char *fileName)
{
    (void)fileName;
    return &thermo_root;
}

void *GetThermo(void)
{
    return &thermo_root;
}

void ReleaseThermo(void)
{
}

int THPServer_CreateEquationSetType(const uint16_t *externalName, int entryPoint, int parameterCount,
                                    const uint16_t **parameters, thp_type **fluidStateType)
{
    (void)externalName;
    (void)entryPoint;
    *fluidStateType = NULL;
    for (int i = 0; i < parameterCount; i++) {
        char *p = if_from_utf16(parameters[i]);
        if (strncasecmp(p, "config=", 7) == 0) {
            thp_type *t = calloc(1, sizeof *t);
            char err[512];
            if (!if_parse(p + 7, &t->fluid, err, sizeof err)) {
                free(t);
                free(p);
                return set_error(server_error, &server_severity, SEV_ERROR, err);
            }
            free(p);
            *fluidStateType = t;
            return set_error(server_error, &server_severity, SEV_NONE, "");
        }
        free(p);
    }
    return set_error(server_error, &server_severity, SEV_ERROR, "No fluid was handed over (parameter config=<Fluid>...).");
}

int THPServer_GetErrorInformation_strlen(int *length)
{
    return error_strlen(server_error, server_severity, length);
}

void THPServer_GetErrorInformation(int length, uint16_t *errorDescription)
{
    if_to_utf16(server_error, errorDescription, length);
}

int THPFluidStateType_CreateEquationSet(thp_type *type, const uint16_t *name, thp_state **fluidState)
{
    thp_state *s = calloc(1, sizeof *s);
    (void)name;
    s->type = type;
    s->n = type->fluid.n;
    s->nvar = 11 + 3 * s->n;
    s->neq = 9 + 2 * s->n;
    s->v = calloc((size_t)s->nvar, sizeof(double));
    /* A starting point: 1 atm, 25 C, equal amounts, liquid. */
    s->v[IT] = IF_TREF;
    s->v[IP] = 101.325;
    for (int i = 0; i < s->n; i++) {
        s->v[IZ(s, i)] = s->v[IX(s, i)] = s->v[IY(s, i)] = 1.0 / s->n;
    }
    *fluidState = s;
    return SEV_NONE;
}

/* The fluid's component constants by name (TC, PC, ACENTRIC, MW, CP), one value per component. */
int THPFluidStateType_GetPropertyValues(thp_type *type, const uint16_t *name, int count, double *values)
{
    char *key = if_from_utf16(name);
    for (int k = 0; k < IF_CONSTANTS; k++) {
        if (strcasecmp(key, if_constant_names[k]) == 0) {
            for (int i = 0; i < type->fluid.n && i < count; i++) {
                values[i] = type->fluid.c[i].value[k];
            }
            free(key);
            return set_error(type->error, &type->severity, SEV_NONE, "");
        }
    }
    char message[512];
    snprintf(message, sizeof message, "The fluid has no property %s.", key);
    free(key);
    return set_error(type->error, &type->severity, SEV_ERROR, message);
}

int THPFluidStateType_GetErrorInformation_strlen(thp_type *type, int *length)
{
    return error_strlen(type->error, type->severity, length);
}

void THPFluidStateType_GetErrorInformation(thp_type *type, int length, uint16_t *errorDescription)
{
    if_to_utf16(type->error, errorDescription, length);
}

void THPFluidStateType_Dispose(thp_type *type)
{
    free(type);
}

int THPFluidState_EquationCount(thp_state *s)
{
    return s->neq;
}

int THPFluidState_VariableCount(thp_state *s)
{
    return s->nvar;
}

static void variable_name(thp_state *s, int v, char *out, size_t size)
{
    static const char *const scalars[] = { "T", "P", "H", "VF" };
    const char *const *names = NULL;
    if (v < 4) {
        snprintf(out, size, "%s", scalars[v]);
    } else if (v < 4 + 3 * s->n) {
        static const char *const arrays[] = { "z", "x", "y" };
        int k = (v - 4) / s->n;
        snprintf(out, size, "%s[%s]", arrays[k], s->type->fluid.c[(v - 4) % s->n].name);
    } else {
        static const char *const last[] = { "Hv", "Hl", "MW", "MWv", "MWl", "VFu", "LF" };
        names = last;
        snprintf(out, size, "%s", names[v - 4 - 3 * s->n]);
    }
}

static void equation_name(thp_state *s, int e, char *out, size_t size)
{
    static const char *const last[] = { "Phases", "VapourEnthalpy", "LiquidEnthalpy", "Enthalpy", "MolecularWeight",
                                        "VapourMolecularWeight", "LiquidMolecularWeight", "UnboundedVapourFraction",
                                        "LiquidFraction" };
    if (e < s->n) {
        snprintf(out, size, "Balance[%s]", s->type->fluid.c[e].name);
    } else if (e < 2 * s->n) {
        snprintf(out, size, "Equilibrium[%s]", s->type->fluid.c[e - s->n].name);
    } else {
        snprintf(out, size, "%s", last[e - 2 * s->n]);
    }
}

static void names_strlen(thp_state *s, int count, void (*name)(thp_state *, int, char *, size_t), int *outCount, int *length)
{
    char buffer[256];
    *outCount = count;
    *length = 0;
    for (int i = 0; i < count; i++) {
        name(s, i, buffer, sizeof buffer);
        if ((int)strlen(buffer) > *length) {
            *length = (int)strlen(buffer);
        }
    }
}

void THPFluidState_EquationNames_strlen(thp_state *s, int *count, int *length)
{
    names_strlen(s, s->neq, equation_name, count, length);
}

void THPFluidState_EquationNames(thp_state *s, int count, int length, uint16_t **names)
{
    char buffer[256];
    for (int i = 0; i < count && i < s->neq; i++) {
        equation_name(s, i, buffer, sizeof buffer);
        if_to_utf16(buffer, names[i], length);
    }
}

void THPFluidState_VariableNames_strlen(thp_state *s, int *count, int *length)
{
    names_strlen(s, s->nvar, variable_name, count, length);
}

void THPFluidState_VariableNames(thp_state *s, int count, int length, uint16_t **names)
{
    char buffer[256];
    for (int i = 0; i < count && i < s->nvar; i++) {
        variable_name(s, i, buffer, sizeof buffer);
        if_to_utf16(buffer, names[i], length);
    }
}

static void equation_description(thp_state *s, int e, char *out, size_t size)
{
    static const char *const last[] = { "VF = 0 and sum x >= sum y, VF = 1 and sum x <= sum y, or sum x = sum y",
                                         "Hv sum y = sum y hv(T)", "Hl sum x = sum x hl(T)", "H = VF Hv + (1 - VF) Hl",
                                         "MW = sum z MW", "MWv sum y = sum y MW", "MWl sum x = sum x MW",
                                         "VFu = VF + sum y - sum x", "LF = 1 - VF" };
    if (e < s->n) {
        snprintf(out, size, "z = (1 - VF) x + VF y for %s", s->type->fluid.c[e].name);
    } else if (e < 2 * s->n) {
        snprintf(out, size, "y = K(T, P) x for %s", s->type->fluid.c[e - s->n].name);
    } else {
        snprintf(out, size, "%s", last[e - 2 * s->n]);
    }
}

int THPFluidState_GetEquationDescription_strlen(thp_state *s, int e)
{
    char buffer[256];
    if (e < 0 || e >= s->neq) {
        return 1;
    }
    equation_description(s, e, buffer, sizeof buffer);
    return (int)strlen(buffer) + 1;
}

int THPFluidState_GetEquationDescription(thp_state *s, int e, uint16_t *description)
{
    char buffer[256];
    if (e < 0 || e >= s->neq) {
        return set_error(s->error, &s->severity, SEV_ERROR, "No such equation.");
    }
    equation_description(s, e, buffer, sizeof buffer);
    if_to_utf16(buffer, description, (int)strlen(buffer) + 1);
    return SEV_NONE;
}

/* The variables equation e holds, in ascending order. */
static int incidence(thp_state *s, int e, int *out)
{
    int k = 0, n = s->n;
    if (e < n) {
        out[k++] = IVF;
        out[k++] = IZ(s, e);
        out[k++] = IX(s, e);
        out[k++] = IY(s, e);
    } else if (e < 2 * n) {
        out[k++] = IT;
        out[k++] = IP;
        out[k++] = IX(s, e - n);
        out[k++] = IY(s, e - n);
    } else if (e == 2 * n) {
        out[k++] = IVF;
        for (int i = 0; i < 2 * n; i++) {
            out[k++] = IX(s, 0) + i;
        }
    } else if (e == 2 * n + 1) {
        out[k++] = IT;
        for (int i = 0; i < n; i++) {
            out[k++] = IY(s, i);
        }
        out[k++] = IHV(s);
    } else if (e == 2 * n + 2) {
        out[k++] = IT;
        for (int i = 0; i < n; i++) {
            out[k++] = IX(s, i);
        }
        out[k++] = IHL(s);
    } else if (e == 2 * n + 3) {
        out[k++] = IH;
        out[k++] = IVF;
        out[k++] = IHV(s);
        out[k++] = IHL(s);
    } else if (e == 2 * n + 4) {
        for (int i = 0; i < n; i++) {
            out[k++] = IZ(s, i);
        }
        out[k++] = IMW(s);
    } else if (e == 2 * n + 5 || e == 2 * n + 6) {
        for (int i = 0; i < n; i++) {
            out[k++] = e == 2 * n + 5 ? IY(s, i) : IX(s, i);
        }
        out[k++] = e == 2 * n + 5 ? IMWV(s) : IMWL(s);
    } else if (e == 2 * n + 8) {
        out[k++] = IVF;
        out[k++] = ILF(s);
    } else {
        out[k++] = IVF;
        for (int i = 0; i < 2 * n; i++) {
            out[k++] = IX(s, 0) + i;
        }
        out[k++] = IVFU(s);
    }
    return k;
}

int THPFluidState_GetVariableIncidence(thp_state *s, int e, int *count, int *indexes)
{
    if (e < 0 || e >= s->neq) {
        return set_error(s->error, &s->severity, SEV_ERROR, "No such equation.");
    }
    *count = incidence(s, e, indexes);
    return SEV_NONE;
}

int THPFluidState_SetAllVariableValues(thp_state *s, int count, const double *values)
{
    for (int i = 0; i < count && i < s->nvar; i++) {
        s->v[i] = values[i];
    }
    return SEV_NONE;
}

int THPFluidState_SetVariableValue(thp_state *s, int index, double value)
{
    if (index < 0 || index >= s->nvar) {
        return set_error(s->error, &s->severity, SEV_ERROR, "No such variable.");
    }
    s->v[index] = value;
    return SEV_NONE;
}

int THPFluidState_GetAllVariableValues(thp_state *s, int count, double *values)
{
    for (int i = 0; i < count && i < s->nvar; i++) {
        values[i] = s->v[i];
    }
    return SEV_NONE;
}

int THPFluidState_GetVariableValue(thp_state *s, int index, double *value)
{
    if (index < 0 || index >= s->nvar) {
        return set_error(s->error, &s->severity, SEV_ERROR, "No such variable.");
    }
    *value = s->v[index];
    return SEV_NONE;
}

/* T and P above 0, z at or above 0, VF from 0 to 1 (limit flags: 1 minimum, 2 maximum). */
int THPFluidState_GetVariableLimits(thp_state *s, int index, double *minValue, double *maxValue, int *limitFlag)
{
    *minValue = 0.0;
    *maxValue = 1.0;
    *limitFlag = 0;
    if (index == IT || index == IP) {
        *minValue = 1e-6;
        *limitFlag = 1;
    } else if (index == IVF) {
        *limitFlag = 3;
    } else if (index >= IZ(s, 0) && index < IX(s, 0)) {
        *limitFlag = 1;
    }
    return SEV_NONE;
}

static double mid3(double a, double b, double c)
{
    return fmax(fmin(a, b), fmin(fmax(a, b), c));
}

static int residual(thp_state *s, const double *v, int e, double *r)
{
    const if_fluid *f = &s->type->fluid;
    int n = s->n;
    if (e < 0 || e >= s->neq) {
        return set_error(s->error, &s->severity, SEV_ERROR, "No such equation.");
    }
    if (e < n) {
        *r = v[IZ(s, e)] - (1.0 - v[IVF]) * v[IX(s, e)] - v[IVF] * v[IY(s, e)];
    } else if (e < 2 * n) {
        if (!if_check_state(v[IT], v[IP], s->error, sizeof s->error)) {
            s->severity = SEV_ERROR;
            return SEV_ERROR;
        }
        *r = v[IY(s, e - n)] - exp(if_lnk(f, e - n, v[IT], v[IP], NULL, NULL)) * v[IX(s, e - n)];
    } else if (e == 2 * n || e == 2 * n + 7) {
        double d = 0;
        for (int i = 0; i < n; i++) {
            d += v[IX(s, i)] - v[IY(s, i)];
        }
        *r = e == 2 * n ? mid3(v[IVF], v[IVF] - 1.0, d) : v[IVFU(s)] - v[IVF] + d;
    } else if (e == 2 * n + 1 || e == 2 * n + 2) {
        int liquid = e == 2 * n + 2;
        double sum = 0, h = 0;
        for (int i = 0; i < n; i++) {
            double w = liquid ? v[IX(s, i)] : v[IY(s, i)];
            sum += w;
            h += w * (if_h_vapour(f, i, v[IT]) - (liquid ? if_latent_heat(f, i) : 0.0));
        }
        *r = (liquid ? v[IHL(s)] : v[IHV(s)]) * sum - h;
    } else if (e == 2 * n + 3) {
        *r = v[IH] - v[IVF] * v[IHV(s)] - (1.0 - v[IVF]) * v[IHL(s)];
    } else if (e == 2 * n + 4) {
        double mw = 0;
        for (int i = 0; i < n; i++) {
            mw += v[IZ(s, i)] * f->c[i].value[IF_MW];
        }
        *r = v[IMW(s)] - mw;
    } else if (e == 2 * n + 8) {
        *r = v[ILF(s)] - 1.0 + v[IVF];
    } else {
        int liquid = e == 2 * n + 6;
        double sum = 0, mw = 0;
        for (int i = 0; i < n; i++) {
            double w = liquid ? v[IX(s, i)] : v[IY(s, i)];
            sum += w;
            mw += w * f->c[i].value[IF_MW];
        }
        *r = (liquid ? v[IMWL(s)] : v[IMWV(s)]) * sum - mw;
    }
    return SEV_NONE;
}

static double derivative(thp_state *s, int e, int var, int *severity)
{
    double *w = malloc((size_t)s->nvar * sizeof(double)), up, down;
    double h = 1e-7 * fmax(fabs(s->v[var]), 1.0);
    memcpy(w, s->v, (size_t)s->nvar * sizeof(double));
    w[var] = s->v[var] + h;
    *severity = residual(s, w, e, &up);
    w[var] = s->v[var] - h;
    if (*severity == SEV_NONE) {
        *severity = residual(s, w, e, &down);
    }
    free(w);
    return *severity == SEV_NONE ? (up - down) / (2 * h) : 0.0;
}

double THPFluidState_NumericalJacobian(thp_state *s, int e, int var)
{
    int severity;
    return derivative(s, e, var, &severity);
}

int THPFluidState_GetEquationResidual(thp_state *s, int e, double *r, unsigned char calculateDerivative)
{
    (void)calculateDerivative;
    return residual(s, s->v, e, r);
}

int THPFluidState_GetEquationResidualAndCalcDerivatives(thp_state *s, int e, double *r, const int *required, int count)
{
    (void)required;
    (void)count;
    return residual(s, s->v, e, r);
}

int THPFluidState_GetAllEquationResiduals(thp_state *s, int e, double *r)
{
    (void)e;
    for (int i = 0; i < s->neq; i++) {
        int severity = residual(s, s->v, i, &r[i]);
        if (severity != SEV_NONE) {
            return severity;
        }
    }
    return SEV_NONE;
}

/* The derivatives of equation e in the order of its incidence. */
int THPFluidState_GetEquationDerivatives(thp_state *s, int e, double *out)
{
    int vars[4 + 2 * IF_MAX_COMPONENTS + 1], count, severity = SEV_NONE;
    if (e < 0 || e >= s->neq) {
        return set_error(s->error, &s->severity, SEV_ERROR, "No such equation.");
    }
    count = incidence(s, e, vars);
    for (int k = 0; k < count && severity == SEV_NONE; k++) {
        out[k] = derivative(s, e, vars[k], &severity);
    }
    return severity;
}

int THPFluidState_GetAllEquationDerivatives(thp_state *s, int e, double **rows)
{
    (void)e;
    for (int i = 0; i < s->neq; i++) {
        int severity = THPFluidState_GetEquationDerivatives(s, i, rows[i]);
        if (severity != SEV_NONE) {
            return severity;
        }
    }
    return SEV_NONE;
}

unsigned char THPFluidState_NeedsInitialization(thp_state *s)
{
    (void)s;
    return 0;
}

int THPFluidState_Initialize(thp_state *s, int count, const int *known)
{
    (void)s;
    (void)count;
    (void)known;
    return SEV_NONE;
}

enum { SPEC_NONE, SPEC_TP, SPEC_HP, SPEC_VP, SPEC_VT };

static int specification(thp_state *s, int count, const int *known)
{
    int has[4] = { 0, 0, 0, 0 }, z = 0;
    for (int k = 0; k < count; k++) {
        if (known[k] >= 0 && known[k] < 4) {
            has[known[k]] = 1;
        } else if (known[k] == IVFU(s)) {
            has[IVF] = 1;
        } else if (known[k] >= IZ(s, 0) && known[k] < IX(s, 0)) {
            z++;
        }
    }
    if (z < s->n) {
        return SPEC_NONE;
    }
    if (has[IT] && has[IP]) {
        return SPEC_TP;
    }
    if (has[IH] && has[IP]) {
        return SPEC_HP;
    }
    if (has[IVF] && has[IP]) {
        return SPEC_VP;
    }
    if (has[IVF] && has[IT]) {
        return SPEC_VT;
    }
    return SPEC_NONE;
}

unsigned char THPFluidState_CanSolve(thp_state *s, int count, const int *known)
{
    return specification(s, count, known) != SPEC_NONE;
}

void THPFluidState_SetKnownVariables(thp_state *s, int count, const int *known)
{
    (void)s;
    (void)count;
    (void)known;
}

/* The state at T and P: phases, compositions, enthalpies, molecular weights. */
static void complete(thp_state *s, double *z)
{
    const if_fluid *f = &s->type->fluid;
    double x[IF_MAX_COMPONENTS], y[IF_MAX_COMPONENTS], V, mw = 0, sx = 0, sy = 0, mwx = 0, mwy = 0;
    if_flash_tp(f, z, s->v[IT], s->v[IP], &V, x, y);
    for (int i = 0; i < s->n; i++) {
        s->v[IX(s, i)] = x[i];
        s->v[IY(s, i)] = y[i];
        mw += z[i] * f->c[i].value[IF_MW];
        sx += x[i];
        sy += y[i];
        mwx += x[i] * f->c[i].value[IF_MW];
        mwy += y[i] * f->c[i].value[IF_MW];
    }
    s->v[IMWV(s)] = mwy / sy;
    s->v[IMWL(s)] = mwx / sx;
    s->v[IVFU(s)] = V + sy - sx;
    s->v[IVF] = V;
    s->v[ILF(s)] = 1.0 - V;
    s->v[IHV(s)] = if_h_phase(f, y, s->v[IT], 0);
    s->v[IHL(s)] = if_h_phase(f, x, s->v[IT], 1);
    s->v[IH] = V * s->v[IHV(s)] + (1.0 - V) * s->v[IHL(s)];
    s->v[IMW(s)] = mw;
}

int THPFluidState_Solve(thp_state *s, int count, const int *known)
{
    double z[IF_MAX_COMPONENTS], sum = 0;
    int spec = specification(s, count, known);
    char message[512];
    for (int i = 0; i < s->n; i++) {
        z[i] = s->v[IZ(s, i)];
        if (z[i] < 0) {
            snprintf(message, sizeof message, "z[%s] = %g is negative.", s->type->fluid.c[i].name, z[i]);
            return set_error(s->error, &s->severity, SEV_ERROR, message);
        }
        sum += z[i];
    }
    if (!(sum > 0)) {
        return set_error(s->error, &s->severity, SEV_ERROR, "The composition z is zero.");
    }
    switch (spec) {
    case SPEC_TP:
        if (!if_check_state(s->v[IT], s->v[IP], s->error, sizeof s->error)) {
            s->severity = SEV_ERROR;
            return SEV_ERROR;
        }
        complete(s, z);
        break;
    case SPEC_HP: {
        /* H rises with T at fixed P: bisection on T between 1 K and 1e5 K. */
        double H = s->v[IH], lo = 1.0, hi = 1e5;
        if (!if_check_state(lo, s->v[IP], s->error, sizeof s->error)) {
            s->severity = SEV_ERROR;
            return SEV_ERROR;
        }
        for (int it = 0; it < 200 && hi - lo > 1e-12 * hi; it++) {
            s->v[IT] = 0.5 * (lo + hi);
            complete(s, z);
            if (s->v[IH] < H) {
                lo = s->v[IT];
            } else {
                hi = s->v[IT];
            }
        }
        s->v[IT] = 0.5 * (lo + hi);
        complete(s, z);
        if (fabs(s->v[IH] - H) > 1e-6 * fmax(1.0, fabs(H))) {
            snprintf(message, sizeof message, "H = %g kJ/kmol at P = %g kPa is outside what the thermo accepts.", H, s->v[IP]);
            return set_error(s->error, &s->severity, SEV_ERROR, message);
        }
        s->v[IH] = H;
        break;
    }
    case SPEC_VP:
    case SPEC_VT: {
        double V = s->v[IVF];
        for (int k = 0; k < count; k++) {
            V = known[k] == IVFU(s) ? s->v[IVFU(s)] : V;
        }
        if (V < 0 || V > 1 || !(s->v[spec == SPEC_VP ? IP : IT] > 0)) {
            snprintf(message, sizeof message, "VF = %g at %s = %g is outside what the thermo accepts.", V,
                     spec == SPEC_VP ? "P" : "T", s->v[spec == SPEC_VP ? IP : IT]);
            return set_error(s->error, &s->severity, SEV_ERROR, message);
        }
        if (!if_solve_saturation(&s->type->fluid, z, V, &s->v[IT], &s->v[IP], spec == SPEC_VP)) {
            snprintf(message, sizeof message, "No state with VF = %g at %s = %g.", V, spec == SPEC_VP ? "P" : "T",
                     s->v[spec == SPEC_VP ? IP : IT]);
            return set_error(s->error, &s->severity, SEV_ERROR, message);
        }
        complete(s, z);
        s->v[IVF] = s->v[IVFU(s)] = V;
        s->v[ILF(s)] = 1.0 - V;
        break;
    }
    default:
        return set_error(s->error, &s->severity, SEV_ERROR,
                         "The fluid state solves for known z and T and P, H and P, VF and P or VF and T.");
    }
    return set_error(s->error, &s->severity, SEV_NONE, "");
}

int THPFluidState_GetErrorInformation_strlen(thp_state *s, int *length)
{
    return error_strlen(s->error, s->severity, length);
}

void THPFluidState_GetErrorInformation(thp_state *s, int length, uint16_t *errorDescription)
{
    if_to_utf16(s->error, errorDescription, length);
}

void THPFluidState_Dispose(thp_state *s)
{
    free(s->v);
    free(s);
}
