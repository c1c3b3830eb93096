// Stand-in for the outside licence library LIC3 (LicenceObject): it holds no licence and
// refuses every request; no serial number, activation code or transfer is accepted.
namespace LIC3
{
    public class LicenceObject
    {
        public enum Result
        {
            OK,
            Refused
        }

        /// <summary>
        /// Receives the licence code made for a serial number, or the refusal.
        /// </summary>
        public delegate void LicenceCodeResultMethod(Result result, string licenceCode);

        public bool IsLicensed { get { return false; } }

        public string SerialNumber { get { return ""; } }

        public void GenerateLicenceCodeAsync(string serialNumber, LicenceCodeResultMethod resultMethod)
        {
            resultMethod(Result.Refused, null);
        }

        public Result Activate(string licenceCode, string activationCode)
        {
            return Result.Refused;
        }

        public Result Deactivate(out string uninstallCode)
        {
            uninstallCode = "";
            return Result.Refused;
        }
    }
}
