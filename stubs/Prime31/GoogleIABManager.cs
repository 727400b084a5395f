// Stand-in for Prime31's Google IAB plugin: Prime31.GoogleIABManager (the object the store's answers arrive at; it
// raises each answer's event on the frame after the call, as the native side's messages come).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GoogleIABManager : MonoBehaviour
    {
        private static readonly Queue<Action> answers = new Queue<Action>();
        private static GoogleIABManager instance;

        // The store stand-in never raises the events of a paid purchase or of a device without billing.
#pragma warning disable 0067
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore 0067

        /// <summary>
        /// The real plugin's answers arrive as messages from the Android side; here each one is
        /// queued for this object instead, which is made on first use, and answers left over from a
        /// destroyed one are dropped.
        /// </summary>
        internal static void Post(Action answer)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("GoogleIABManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<GoogleIABManager>();
                answers.Clear();
            }
            answers.Enqueue(answer);
        }

        private void Update()
        {
            // Answers are raised only up to the count taken at the start, so an answer posted by a
            // handler waits for the next frame.
            int count = answers.Count;
            for (int i = 0; i < count; i++)
                answers.Dequeue()();
        }

        internal static void RaiseBillingSupported()
        {
            if (billingSupportedEvent != null)
                billingSupportedEvent();
        }

        internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null)
                queryInventorySucceededEvent(purchases, skus);
        }

        internal static void RaiseQueryInventoryFailed(string error)
        {
            if (queryInventoryFailedEvent != null)
                queryInventoryFailedEvent(error);
        }

        internal static void RaisePurchaseFailed(string error, int response)
        {
            if (purchaseFailedEvent != null)
                purchaseFailedEvent(error, response);
        }

        internal static void RaiseConsumePurchaseFailed(string error)
        {
            if (consumePurchaseFailedEvent != null)
                consumePurchaseFailedEvent(error);
        }
    }
}
