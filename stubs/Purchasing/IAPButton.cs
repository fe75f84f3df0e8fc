// Stands in for Unity IAP (UnityEngine.Purchasing): the codeless IAPButton and the Product it reports.
// There is no store here: a click on the button's Button asks for the purchase, which is declined as
// unpaid, and onPurchaseComplete is never raised, so nothing is granted.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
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
        /// <summary>The products whose purchase was asked for and declined, oldest first.</summary>
        public static readonly List<string> Declined = new List<string>();

        void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null)
                button.onClick.AddListener(PurchaseProduct);
        }

        void PurchaseProduct()
        {
            Declined.Add(productId);
            Debug.Log("IAP: purchase of " + productId + " declined: unpaid");
        }
    }
}
