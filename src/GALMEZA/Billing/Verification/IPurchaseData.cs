/*
 * The purchase as OnVerificationResult listeners see it: the product id only.
 */
namespace GALMEZA.Billing.Verification
{
    public interface IPurchaseData
    {
        string ProductID { get; }
    }
}
