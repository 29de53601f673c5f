namespace GALMEZA.Billing.Verification
{
    /// <summary>
    /// A purchase to check: the product, the store's purchase token and the buyer's account.
    /// </summary>
    public class VerificationData : IPurchaseData
    {
        public VerificationData(string productID, string token, string accountName, bool isPurchased, PurchaseType purchaseType)
        {
            ProductID = productID;
            Token = token;
            AccountName = accountName;
            IsPurchased = isPurchased;
            PurchaseType = purchaseType;
        }

        public string ProductID { get; private set; }

        public string Token { get; private set; }

        public string AccountName { get; private set; }

        public bool IsPurchased { get; private set; }

        public PurchaseType PurchaseType { get; private set; }
    }
}
