// Stand-in for the store's billing service (Poolakey). It always answers unpaid; only a test's own call to
// Payment.PayOnce makes the next purchase succeed. Answers come on a later frame, as the store's do.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bazaar.Data
{
    public enum Status { SUCCESS, FAILURE }

    public class Result<T>
    {
        public Status status;
        public string message = "";
        public string stackTrace = "";
        public T data;
    }
}

namespace Bazaar.Poolakey.Data
{
    public class SKUDetails
    {
        public enum Type { inApp }
    }

    public class PurchaseInfo
    {
        public string productId, purchaseToken;
        public override string ToString() => productId + " " + purchaseToken;
    }
}

namespace Bazaar.Poolakey
{
    using Bazaar.Data;
    using Bazaar.Poolakey.Data;

    public class SecurityCheck
    {
        /// <summary>
        /// The key is ignored here, so no purchase signature is checked, while the library verifies
        /// purchase data against it.
        /// </summary>
        public static SecurityCheck Enable(string _rsaPublicKey) => new SecurityCheck();
    }

    public class PaymentConfiguration
    {
        public PaymentConfiguration(SecurityCheck _securityCheck)
        {
        }
    }

    public class Payment
    {
        class Callbacks : MonoBehaviour
        {
            public IEnumerator Later(Action _action)
            {
                yield return null;
                _action();
            }
        }

        static bool paidOnce;
        static List<string> tokens = new List<string>();
        Callbacks callbacks;

        /// <summary>For a test alone: the next purchase is reported paid.</summary>
        public static void PayOnce() => paidOnce = true;

        public Payment(PaymentConfiguration _configuration)
        {
        }

        void Answer<T>(Action<Result<T>> _callback, Status _status, string _message, T _data)
        {
            Debug.Log("poolakey: " + _message);
            callbacks.StartCoroutine(callbacks.Later(() => _callback(new Result<T> { status = _status, message = _message, data = _data })));
        }

        public void Connect(Action<Result<bool>> _callback)
        {
            // Nothing connects to a store here: Connect only creates the object whose coroutines
            // deliver every answer a frame later.
            callbacks = new GameObject("Poolakey").AddComponent<Callbacks>();
            Answer(_callback, Status.SUCCESS, "connected", true);
        }

        public void Purchase(string _productId, SKUDetails.Type _type, Action<Result<PurchaseInfo>> _onStart,
            Action<Result<PurchaseInfo>> _onComplete, string _payload, string _dynamicPriceToken)
        {
            Answer(_onStart, Status.SUCCESS, "started", (PurchaseInfo)null);
            if (!paidOnce)
            {
                Answer(_onComplete, Status.FAILURE, "unpaid", (PurchaseInfo)null);
                return;
            }
            paidOnce = false;
            PurchaseInfo info = new PurchaseInfo { productId = _productId, purchaseToken = Guid.NewGuid().ToString() };
            tokens.Add(info.purchaseToken);
            Answer(_onComplete, Status.SUCCESS, "paid", info);
        }

        public void Consume(string _purchaseToken, Action<Result<bool>> _callback)
        {
            // Only a token from a paid purchase of this run is known, and it is removed, so
            // consuming it a second time fails.
            bool known = tokens.Remove(_purchaseToken);
            Answer(_callback, known ? Status.SUCCESS : Status.FAILURE, known ? "consumed" : "unknown token", known);
        }

        public void Disconnect() => Debug.Log("poolakey: disconnected");
    }
}
