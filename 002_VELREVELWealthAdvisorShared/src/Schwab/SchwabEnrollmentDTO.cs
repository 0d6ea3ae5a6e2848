/*
 * Carries a user id and a URL, along with raw and encoded forms of both a source payload and a
 * signature.
 */
namespace VELREVEL.WealthAdvisor.Shared.Schwab
{
    public class SchwabEnrollmentDTO
    {
        public string UserId { get; set; }
        public string EnrollmentUrl { get; set; }
        public string SourceDataRaw { get; set; }
        public string SourceDataEncoded { get; set; }
        public string DigitalSignatureRaw { get; set; }
        public string DigitalSignatureEncoded { get; set; }
    }
}
