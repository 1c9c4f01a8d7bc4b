// Stand-in for the Noah ad/offer SDK's Noah class (NoahUnity): no service here, so there is no
// banner and no offer, and no result comes back to the handler.
namespace NoahUnity
{
    public class Noah
    {
        public enum Orientation { PORTRAIT }

        public enum ResultState { SUCCESS, FAILURE, UNCONNECTED, CLOSE, SHOW, USED, SHORTAGE, OVER, CLICK }

        private static readonly Noah _instance = new Noah();

        public static Noah Instance
        {
            get { return _instance; }
        }

        public static ResultState ConvertResultState(int state)
        {
            return (ResultState)state;
        }

        public void Connect(string consumerKey, string secretKey, string actionId, object arg1, object arg2) { }

        public void Suspend() { }

        public void Resume() { }

        public void Close() { }

        public void Commit(string actionId, object arg) { }

        public void SetGUID(string guid, object arg) { }

        public bool GetOfferFlag()
        {
            return false;
        }

        public void CloseBanner() { }

        public void Offer(string userId, Orientation orientation, object arg) { }
    }
}
