namespace GALMEZA.Billing.Verification
{
    /// <summary>
    /// Billing check timing, in seconds of real time: FirstMinuteVerifyTime is the wait before a
    /// new purchase is first checked, VerifyPaymentTime the longest wait for the server's answer,
    /// and VerifyDelayPaymentTime the wait before asking again when no answer came.
    /// </summary>
    public class VerificationTimers
    {
        public VerificationTimers(float verifyPaymentTime, float verifyDelayPaymentTime, float firstMinuteVerifyTime)
        {
            VerifyPaymentTime = verifyPaymentTime;
            VerifyDelayPaymentTime = verifyDelayPaymentTime;
            FirstMinuteVerifyTime = firstMinuteVerifyTime;
        }

        public float VerifyPaymentTime { get; private set; }

        public float VerifyDelayPaymentTime { get; private set; }

        public float FirstMinuteVerifyTime { get; private set; }
    }
}
