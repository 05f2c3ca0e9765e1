/*
 * Stand-in for the native thermo access library SCThermoAccess.dll that 085's ThermoAccessNative
 * calls, with only the entry points the project's code calls (the scope's initialise and shut
 * down, and what the phase envelope calls through ThermoAccessNativeWrapper: load a fluid from
 * XML, a pure component's constants, ln(fugacity coefficients), dew and bubble temperatures).
 * Built with gcc into libSCThermoAccess.so by SolutionEngine/SolutionEngine.csproj; Mono finds
 * it beside SolutionEngine.dll for "SCThermoAccess.dll".
 *
 * The fluid is the server's fluid XML with the component constants in it (stubs/IdealFluid):
 * ideal gas (ln phi = 0) and ideal solution, whose liquid fugacity coefficient is Psat/P with
 * ln(Psat/Pc) = 5.373 (1 + w) (1 - Tc/T). Units: K and kPa. Return codes: 0 solved, 1 failed.
 */
#include "../IdealFluid/IdealFluid.h"

enum { SC_SOLVED = 0, SC_FAILED = 1 };

static if_fluid fluid;
static int loaded;
static char error[512];

static int fail(const char *message)
{
    snprintf(error, sizeof error, "%s", message);
    return SC_FAILED;
}

int SCThermo_Initialize(void)
{
    loaded = 0;
    error[0] = 0;
    return SC_SOLVED;
}

void SCThermo_Shutdown(void)
{
    loaded = 0;
}

int SCThermo_LoadFluidFromXML(const uint16_t *xml)
{
    char *text = if_from_utf16(xml);
    loaded = if_parse(text, &fluid, error, sizeof error);
    free(text);
    return loaded ? SC_SOLVED : SC_FAILED;
}

/* TC (K), PC (kPa), ACENTRIC, MW or CP of a component of the loaded fluid. */
int SCThermo_GetPureConstantValue(const uint16_t *constant, const uint16_t *component, double *value)
{
    char *key = if_from_utf16(constant), *name = if_from_utf16(component);
    int i = loaded ? if_find(&fluid, name) : -1, k;
    for (k = 0; k < IF_CONSTANTS && strcasecmp(key, if_constant_names[k]) != 0; k++) {
    }
    if (i >= 0 && k < IF_CONSTANTS) {
        *value = fluid.c[i].value[k];
    } else {
        snprintf(error, sizeof error, "No constant %s of component %s in the loaded fluid.", key, name);
    }
    free(key);
    free(name);
    return i >= 0 && k < IF_CONSTANTS ? SC_SOLVED : SC_FAILED;
}

/* An ideal solution has one liquid root: there is no pseudo-root to choose. */
int SCThermo_SetNoPseudoRoot(void)
{
    return SC_SOLVED;
}

int SCThermo_SetPseudoRoot(void)
{
    return SC_SOLVED;
}

/*
 * ln(phi) of each component in phase 0 (vapour, ideal gas: 0) or 1 (liquid: ln(Psat/P)), with
 * its T and P derivatives and, at [j + n i], the derivative of n ln(phi_i) by the amount of j,
 * which for these composition-independent coefficients is ln(phi_i) itself.
 */
int SCThermo_CalcLnPhi(double P, double T, const double *z, int phase, int calcDerivatives, double *values,
                       double *dvaldT, double *dvaldP, double *dvaldz)
{
    int n = fluid.n;
    (void)z;
    if (!loaded) {
        return fail("No fluid is loaded.");
    }
    if (!if_check_state(T, P, error, sizeof error)) {
        return SC_FAILED;
    }
    for (int i = 0; i < n; i++) {
        double dT = 0, dP = 0;
        values[i] = phase == 0 ? 0.0 : if_lnk(&fluid, i, T, P, &dT, &dP);
        if (calcDerivatives) {
            dvaldT[i] = dT;
            dvaldP[i] = dP;
            for (int j = 0; j < n; j++) {
                dvaldz[j + n * i] = values[i];
            }
        }
    }
    return SC_SOLVED;
}

/* The temperature where vapour of composition y starts to condense at P, and the first liquid x. */
int SCThermo_VLEDewT(double P, const double *y, double *T, double *x)
{
    double Psave = P;
    if (!loaded) {
        return fail("No fluid is loaded.");
    }
    if (!if_check_state(1.0, P, error, sizeof error) || !if_solve_saturation(&fluid, y, 1.0, T, &Psave, 1)) {
        return fail("No dew point at this pressure.");
    }
    for (int i = 0; i < fluid.n; i++) {
        x[i] = y[i] / exp(if_lnk(&fluid, i, *T, P, NULL, NULL));
    }
    return SC_SOLVED;
}

/* The temperature where liquid of composition x starts to boil at P, and the first vapour y. */
int SCThermo_VLEBubbleT(double P, const double *x, double *T, double *y)
{
    double Psave = P;
    if (!loaded) {
        return fail("No fluid is loaded.");
    }
    if (!if_check_state(1.0, P, error, sizeof error) || !if_solve_saturation(&fluid, x, 0.0, T, &Psave, 1)) {
        return fail("No bubble point at this pressure.");
    }
    for (int i = 0; i < fluid.n; i++) {
        y[i] = x[i] * exp(if_lnk(&fluid, i, *T, P, NULL, NULL));
    }
    return SC_SOLVED;
}
