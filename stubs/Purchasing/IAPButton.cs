// Stands in for Unity IAP (UnityEngine.Purchasing): the codeless IAPButton and the Product it reports.
// There is no store here: a click on the button's Button reports the purchase failed as unpaid through
// onPurchaseFailed, and onPurchaseComplete is never raised, so nothing is granted.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public class PayoutDefinition
    {
        public double quantity;
    }

    public class ProductDefinition
    {
        public string id;
        public PayoutDefinition payout = new PayoutDefinition();
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    public class Product
    {
        public ProductDefinition definition = new ProductDefinition();
        public ProductMetadata metadata = new ProductMetadata();
        public string transactionID;
    }

    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public event Action<Product> onPurchaseComplete;
        public event Action<Product, PurchaseFailureReason> onPurchaseFailed;

        void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null)
                button.onClick.AddListener(PurchaseProduct);
        }

        void PurchaseProduct()
        {
            Product product = new Product();
            product.definition.id = productId;
            Debug.Log("IAP: purchase of " + productId + " failed: " + PurchaseFailureReason.PaymentDeclined);
            onPurchaseFailed?.Invoke(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
