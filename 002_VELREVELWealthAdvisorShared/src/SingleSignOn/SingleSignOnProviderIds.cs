/*
 * Holds one fixed GUID string per single sign-on provider as compile-time constants, so callers
 * compare provider identifiers against identical literal text.
 */
namespace VELREVEL.WealthAdvisor.Shared.SingleSignOn
{
    /// <summary>
    /// Being const, these values are baked into referencing assemblies at build time, so changing
    /// one requires rebuilding those callers.
    /// </summary>
    public static class SingleSignOnProviderIds
    {
        public const string Schwab = "6a5f108f-6ac5-416e-b542-8c8a27da1ac8";
        public const string Pershing = "f282c1b4-a10c-47c2-9108-3127dc157943";
        public const string Zenvevel = "9c911e3b-929a-421e-a02c-3c6820df881b";
        public const string Docupace = "065fd5f8-2861-4ede-8528-ba47185ded1d";
        public const string RedOak = "c6b359fd-6a18-4650-8d99-ed14c9c3d4e4";
        public const string QuestCe = "52dbbc97-274c-49c4-9c27-98cf3db9fc49";
        public const string BlackDiamond = "a0120745-5733-422d-a84a-9387bdfaad17";
        public const string Wove = "f92d1dc2-dc6d-4830-b000-75e85c8729e4";
        public const string Fidelity = "2782f1b8-f727-443e-968c-8155c77be7e3";
    }
}
