/*
 * Draws a product text field and a button for a Facebook Canvas payment. The button calls
 * FB.Canvas.Pay with the entered product, the "purchaseitem" action and a quantity of 1.
 */
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity.Example
{
    class Pay : MenuBase
    {
        private string payProduct = string.Empty;
        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref payProduct);

            if (Button("Call Pay"))
            {
                CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // HandleResult, inherited from MenuBase, receives the payment result.
            FacebookDelegate<IPayResult> callback = this.HandleResult;
            FB.Canvas.Pay(
              this.payProduct,
              "purchaseitem",
              1,
              null,
              null,
              null,
              null,
              null,
              callback);
        }
    }
}
