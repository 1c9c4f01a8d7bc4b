namespace Twitter
{
    /// <summary>
    /// Response for the request token
    /// </summary>
    public class RequestTokenResponse
    {
        /// <summary>
        /// The token
        /// </summary>
        public string Token
        {
            get;
            set;
        }

        /// <summary>
        /// The token secret
        /// </summary>
        public string TokenSecret
        {
            get;
            set;
        }
    }
}
