// Stand-in for the Facebook SDK for Unity (Facebook.Unity): login and share succeed as a working
// service would, without a network, and print what they were asked; Canvas.Pay answers unpaid.
// MenuBase stands in for the SDK example's base of test screens: the start types into its field and
// presses its buttons through typed and pressed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IPayResult : IResult { }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    class Result : ILoginResult, IShareResult, IPayResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = true;
            Debug.Log("Facebook: logged in with " + string.Join(", ", permissions));
            callback(new Result { RawResult = "logged in" });
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("Facebook: shared " + link + " \"" + linkName + "\"");
            callback(new Result { RawResult = "shared" });
        }

        public static class Canvas
        {
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                Debug.Log("Facebook: " + action + " of " + quantity + " '" + product + "' asked");
                callback(new Result { Error = "no payment can be made" });
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        public string typed, pressed;

        protected abstract void GetGui();

        void OnGUI() { GetGui(); }

        protected void LabelAndTextField(string label, ref string text)
        {
            if (typed == null) return;
            text = typed;
            typed = null;
        }

        protected bool Button(string label)
        {
            if (pressed != label) return false;
            pressed = null;
            return true;
        }

        protected void HandleResult(IResult result) { Debug.Log("Result: " + (result.Error ?? result.RawResult)); }
    }
}
