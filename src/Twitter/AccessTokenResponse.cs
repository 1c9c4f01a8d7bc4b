/*
 * Holds four account credential strings and converts them to and from a string-keyed dictionary
 * that uses the property names as keys.
 */
namespace Twitter
{
    using System.Collections;
    using System.Collections.Generic;


    /// <summary>
    /// Access token response
    /// </summary>
    public class AccessTokenResponse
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

        /// <summary>
        /// The user id
        /// </summary>
        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        /// The screen name
        /// </summary>
        public string ScreenName
        {
            get;
            set;
        }

        /// <summary>
        /// dictionaryに変換して返す
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, object> CreateDictionary()
        {
            // The keys match those SetMetaData reads, so feeding this result back rebuilds the
            // same values.
            return new Dictionary<string, object>()
            {
                { "Token", this.Token },
                { "TokenSecret", this.TokenSecret },
				{ "ScreenName", this.ScreenName },
                { "UserId", this.UserId },
            };
        }

        /// <summary>
        /// dictionaryからデータをセット
        /// </summary>
        /// <param name="meta_obj"></param>
        public void SetMetaData(IDictionary<string, object> meta_obj)
        {
            // Each value is overwritten only when its key is present, so a partial dictionary
            // leaves the other values as they were. Values are stored through ToString.
            if (meta_obj.ContainsKey("Token"))
            {
                this.Token = meta_obj["Token"].ToString();
            }

            if (meta_obj.ContainsKey("TokenSecret"))
            {
                this.TokenSecret = meta_obj["TokenSecret"].ToString();
            }

            if (meta_obj.ContainsKey("ScreenName"))
            {
                this.ScreenName = meta_obj["ScreenName"].ToString();
            }

            if (meta_obj.ContainsKey("UserId"))
            {
                this.UserId = meta_obj["UserId"].ToString();
            }
        }

        /// <summary>
        /// 空データの確認
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Counts as empty when any one of the four values is null or empty, so a partly filled
            // response is treated as empty.
            if (string.IsNullOrEmpty(this.Token)) { return true; }
            if (string.IsNullOrEmpty(this.TokenSecret)) { return true; }
            if (string.IsNullOrEmpty(this.ScreenName)) { return true; }
            if (string.IsNullOrEmpty(this.UserId)) { return true; }
            return false;
        }
    }
}
