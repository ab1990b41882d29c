// Stand-in for the QuickSDK channel SDK (quicksdk.QuickSDK, quicksdk.OrderInfo, quicksdk.UserInfo):
// sign-in and billing. Not QuickSDK's code, and it reaches no channel. Login signs in the user the
// host chose; the channel is the one the host set (0: none). Billing always answers "not paid".
// UnityHost.Reset restores all of it.
using System.Collections.Generic;

namespace quicksdk
{
    public class UserInfo
    {
        public string uid;
        public string userName;
        public string token;
    }

    public class OrderInfo
    {
        public string goodsID;
        public string goodsName;
        public string goodsDesc;
        public string quantifier;
        public string extrasParams;
        public string callbackUrl;
        public double amount;
        public double price;
        public int count;
    }

    public class QuickSDK
    {
        static readonly QuickSDK instance = new QuickSDK();

        /// <summary>Host: the user the next login signs in; null cancels the login.</summary>
        public static UserInfo user;

        /// <summary>Host: the channel the package was built for (0: no channel).</summary>
        public static int channel;

        /// <summary>Every order sent to pay, in order.</summary>
        public static readonly List<OrderInfo> orders = new List<OrderInfo>();

        public static QuickSDK getInstance() { return instance; }

        public int channelType() { return channel; }

        /// <summary>The channel's key, as the game's back end names it.</summary>
        public string ChangeQudaoKey() { return channel.ToString(); }

        /// <summary>The signed-in user, or null when the login was cancelled.</summary>
        public UserInfo login() { return user; }

        /// <summary>Sends the order to the channel's billing; true when it was paid (never here).</summary>
        public bool pay(OrderInfo order)
        {
            orders.Add(order);
            return false;
        }

        internal static void Reset()
        {
            user = null;
            channel = 0;
            orders.Clear();
        }
    }
}
