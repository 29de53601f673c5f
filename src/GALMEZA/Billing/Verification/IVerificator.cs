using System;

namespace GALMEZA.Billing.Verification
{
    /// <summary>
    /// Checks purchases with the billing server and reports each result.
    /// </summary>
    public interface IVerificator
    {
        event Action<VerificationResult, IPurchaseData> OnVerificationResult;

        void Setup(byte applicationNumber, VerificationTimers timers, ConnectionInfo primaryConnection);

        void WritePurchaseData(VerificationData data);
    }
}
