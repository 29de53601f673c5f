namespace GALMEZA.Billing.Verification
{
    /// <summary>
    /// Success only when the billing server confirms the payment; anything else is Failed.
    /// </summary>
    public enum VerificationResult
    {
        Success,
        Failed
    }
}
