// STAND-IN: the licence check of the released product cannot be had here, and no licence can be
// registered in this build. It always answers "no licence", so the evaluation reminder in
// GridViewControl stays in force.
namespace FenraNix.WinSchedulers.Licensing
{
    internal static class LicenseManager
    {
        /// <summary>
        /// Always false: there is no way to register a licence.
        /// </summary>
        public static bool HasLicense => false;
    }
}
