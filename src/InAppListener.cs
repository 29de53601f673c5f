/*
 * A persistent singleton that turns completed store purchases into gold. With verification on, a
 * Google Play purchase is packed into VerificationData and handed to the billing verificator. Gold
 * is credited only when the verificator later reports Success. With verification off, gold is
 * credited at once. The verificator is set up once the verification JSON has loaded; this is
 * attempted from Start, from the OnJsonLoaded event and before each purchase write.
 */
using GALMEZA;
using GALMEZA.Billing.Verification;
using GALMEZA.Services.InApp;
using SA.Common.Pattern;
using System;
using UnityEngine;

public class InAppListener : SingletonMonoBehaviour<InAppListener>
{
    /// <summary>
    /// A public field, so it can be switched in the Inspector.
    /// </summary>
    public bool VERIFY_PAYMENTS_ENABLE = true;

    private const byte APPLICATION_NUMBER = 8;
    private const byte APPLICATION_NUMBER_PRO = 7;
    
    private bool _isVerificatorSetup;
    private IVerificator _verificator;

    protected override void OnAwake()
    {
        base.OnAwake();

        // Reuses a BillingVerificator already in the scene, or adds one to this GameObject.
        _verificator = FindObjectOfType<BillingVerificator>() ?? gameObject.AddComponent<BillingVerificator>();
    }

    void Start()
    {
        // Start covers the case where the JSON finished loading before OnEnable subscribed to
        // OnJsonLoaded.
        OnJsonLoadedHandler(Verify.Instance.JsonLoaded);
    }

    void OnEnable ()
	{
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFinishedHandler;
        Verify.OnJsonLoaded += OnJsonLoadedHandler;
        _verificator.OnVerificationResult += OnVerificationResult;
	}

    private void OnVerificationResult(VerificationResult result, IPurchaseData data)
    {
        // Any result other than Success credits nothing.
        if (result != VerificationResult.Success)
            return;
        // A failure to look up or credit the product is logged and swallowed, so no gold is added.
        try
        {
            var purchasedProduct = UM_InAppPurchaseManager.GetProductById(data.ProductID);
            int amountValue = InAppHelper.GetValue(purchasedProduct);
            Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, amountValue);
        }
        catch (Exception e)
        {
            Debug.Log("OnVerificationResult in InAppListener failed :( " + e.Message);
        }
    }

    private void OnDisable ()
	{
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFinishedHandler;
        Verify.OnJsonLoaded -= OnJsonLoadedHandler;
        _verificator.OnVerificationResult -= OnVerificationResult;
    }

    private void OnJsonLoadedHandler(bool isJsonLoaded)
    {
        if (!isJsonLoaded)
            return;

            // Setup runs at most once per instance, even though this handler is reached from
            // several places.
            if (_isVerificatorSetup)
                return;
            Debug.Log("OnJsonLoadedHandler");
            var timers = Verify.Instance.Timers;
            var verificationTimers = new VerificationTimers(timers.VerifyPaymentTime, timers.VerifyDelayPaymentTime, timers.FirstMinuteVerifyTime);
            var primaryConnectionInfo = new ConnectionInfo(Verify.Instance.PrimaryBillingServer.IPAdress, Verify.Instance.PrimaryBillingServer.Port);
            // Only the primary billing server's address is passed to Setup.
            _verificator.Setup(APPLICATION_NUMBER, verificationTimers, primaryConnectionInfo);
        _isVerificatorSetup = true;
    }

    private void OnPurchaseFinishedHandler(UM_PurchaseResult result)
    {
        if (!result.isSuccess)
            return;

        if (VERIFY_PAYMENTS_ENABLE)
        {
            var product = result.product;
             Debug.Log("###### [InAppListener] -> OnPurchaseFinished " 
                + result.product.id 
                + result.isSuccess
                + UM_InAppPurchaseManager.Client.IsProductPurchased(result.product));

            // Only purchases carrying Google purchase info are sent for verification; the others
            // credit nothing on this path.
            if(result.Google_PurchaseInfo != null)
            {
                var verificationData = new VerificationData(product.id, 
                    result.Google_PurchaseInfo.Token,
                    GooglePlayManager.Instance.currentAccount,
                    result.isSuccess,
                    result.product.IsConsumable ? PurchaseType.Consumable : PurchaseType.NonConsumable);
                // Ensures the verificator is set up before the write if the JSON has loaded by
                // now.
                OnJsonLoadedHandler(Verify.Instance.JsonLoaded);
                _verificator.WritePurchaseData(verificationData);
            }
        }
        else
        {
            var product = result.product;
            // The unverified path credits gold immediately, using the same value lookup as the
            // verified path.
            int amountValue = InAppHelper.GetValue(product);
            Wallet.AddCurrency(Wallet.GOLD_PREFS_NAME, amountValue);
        }
    }
}
