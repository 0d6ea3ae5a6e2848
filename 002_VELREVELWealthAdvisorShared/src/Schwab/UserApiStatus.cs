/*
 * Maps fault-code strings onto four fixed statuses built on Enumeration, each of which pairs a
 * value with a display name. The static instances take the values 0 to 3. The public string
 * constructor runs ComputeValue and ComputeDisplayName on the same code, and the two switches
 * mirror each other so the value and the name stay paired. A null or empty code yields Normal,
 * UserNotFoundFaultCode yields EnrollmentNeeded, either passcode code yields OtpNeeded, and any
 * other code yields OtherError.
 */
namespace VELREVEL.WealthAdvisor.Shared.Schwab
{
    public class UserApiStatus : Enumeration
    {
        private const string NormalString = "Normal";
        private const string EnrollmentNeededString = "Enrollment Needed";
        private const string OtpNeededString = "One Time Passcode Needed";
        private const string ErrorOccurredString = "Error Occurred";

        private const string UserNotFoundFaultCode = "RRBI1503";
        private const string OneTimePasscodeFaultCode8 = "SEC-008";
        private const string OneTimePasscodeFaultCode10 = "SEC-010";

        public static readonly UserApiStatus Normal = new UserApiStatus(0, NormalString);
        public static readonly UserApiStatus EnrollmentNeeded = new UserApiStatus(1, EnrollmentNeededString);
        public static readonly UserApiStatus OtpNeeded = new UserApiStatus(2, OtpNeededString);
        public static readonly UserApiStatus OtherError = new UserApiStatus(3, ErrorOccurredString);

        private UserApiStatus(int value, string displayName) : base(value, displayName)
        {
        }

        /// <summary>
        /// Builds a new instance that carries the same value and name as one of the statics, rather
        /// than returning the shared object. For example, OneTimePasscodeFaultCode10 gives value 2
        /// with OtpNeededString.
        /// </summary>
        public UserApiStatus(string errorCode)
            : base(ComputeValue(errorCode), ComputeDisplayName(errorCode))
        {
        }

        private static int ComputeValue(string errorCode)
        {
            if (string.IsNullOrEmpty(errorCode))
                return Normal.Value;

            // This is the default for any unmatched code. A string switch matches exactly and is
            // case-sensitive, so a lowercase variant lands here.
            int value = OtherError.Value;
            switch (errorCode)
            {
                case UserNotFoundFaultCode:
                    value = EnrollmentNeeded.Value;
                    break;
                case OneTimePasscodeFaultCode8:
                case OneTimePasscodeFaultCode10:
                    value = OtpNeeded.Value;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Must change in step with ComputeValue, or an instance's value and display name would
        /// disagree.
        /// </summary>
        private static string ComputeDisplayName(string errorCode)
        {
            if (string.IsNullOrEmpty(errorCode))
                return NormalString;

            string displayName = ErrorOccurredString;
            switch (errorCode)
            {
                case UserNotFoundFaultCode:
                    displayName = EnrollmentNeededString;
                    break;
                case OneTimePasscodeFaultCode8:
                case OneTimePasscodeFaultCode10:
                    displayName = OtpNeededString;
                    break;
            }
            return displayName;
        }
    }
}
