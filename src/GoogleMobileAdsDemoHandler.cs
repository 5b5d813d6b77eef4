using UnityEngine;
using GoogleMobileAds.Api;

 // A sample implementation of the IDefaultInAppPurchaseProcessor
 // in-app purchase processing interface which the Google Mobile Ads SDK uses to
 // automatically process Android In-App Purchase Click-to-downloads.
public class GoogleMobileAdsDemoHandler : IDefaultInAppPurchaseProcessor {
  // The following product identifiers represent the SKUs of Android
  // Test Purchases. They can be safely removed if the product is built for
  // another platform.
  private readonly string[] validSkus = {
    "android.test.purchased",      // android.test.purchased
  };

  // This method is called by the Google Mobile Ads SDK when an in-app purchase
  // is completed.
  // result is an instance of IInAppPurchaseResult that contains the details of
  // the purchase corresponding to the click to download
  public void ProcessCompletedInAppPurchase(IInAppPurchaseResult result) {
    // Call FinishPurchase to indicate that your app is finished processing this
    // purchase.
    result.FinishPurchase();

    // This message is set only after FinishPurchase has already been called.
    AdMob.OutputMessage = "Purchase Succeeded! Credit user here.";
  }

  // This method is called by the Google Mobile Ads SDK when an in-app purchase
  // is about to be made.
  // sku is the SKU of the product that is about to be purchased and the method
  // should return true if this purchase should continue or false to cancel
  // this purchase.
  public bool IsValidPurchase(string sku) {
    // Exact, case-sensitive match against validSkus; any other SKU, including null, returns false
    // and cancels the purchase.
    foreach (string validSku in validSkus) {
      if (sku == validSku) {
        return true;
      }
    }
    return false;
  }

  // This property gives the Google Mobile Ads SDK the public key used for
  // verifying the purchase signature.
  // This example returns null for this value.
  public string AndroidPublicKey {
    get {
      return null;
    }
  }
}
