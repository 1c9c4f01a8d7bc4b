/*
 * Keeps a list of purchase receipt records and saves it encrypted to a local file. Each record is
 * a string dictionary holding a date, the receipt text, a completion flag and a running sequence
 * number. AddReceipt appends a record with flg "0", and SetEndFlag sets flg "1" on every record
 * with that receipt. ExistReceipt and isExistHalfFinished look for records that are still
 * unfinished. Save first trims the list to its newest 30 records and then writes it; Load rebuilds
 * the list by array index and continues numbering after the highest cnt found.
 */
using System.Collections.Generic;
using GameLib;

/// <summary>
/// 課金レシートデータ
/// </summary>
namespace GameLib
{
    public class PurchaseData
    {
        /// <summary>
        /// A relative name; GetFileName resolves it through Common.GetLocalFilePath.
        /// </summary>
        private const string FILE_PATH = "VEVIAP.dat";

        //レシートデータ
        private List<Dictionary<string, string>> _datas = new List<Dictionary<string, string>>();
        /// <summary>
        /// Next value for the cnt field; Load resets it to the highest stored cnt plus one.
        /// </summary>
        private int _cnt = 1;


        public PurchaseData()
        {

        }

        /// <summary>
        /// レシートデータを追加
        /// </summary>
        public void AddReceipt(string receiptData)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            string time = TimeManager.GetNowTime("yyyy-MM-dd HH:mm:ss");
            // When the game clock gives a date starting with 0001-01-01, the device clock is used
            // instead, and terminal_time "1" records that fallback; otherwise no terminal_time key
            // is written.
            if (time.IndexOf("0001-01-01") == 0)
            {
                System.DateTime now_time = System.DateTime.Now;
                data["date"] = now_time.ToString("yyyy-MM-dd HH:mm:ss");
                data["terminal_time"] = "1";    // 端末時刻でデータ作成したフラグ
            }
            else
            {
                data["date"] = time;
            }

            data["receipt"] = receiptData;
            data["flg"] = "0";
            // Goes up by one per added receipt (e.g. 5, then 6), giving each record a sequence
            // number that survives trimming.
            data["cnt"] = _cnt.ToString();
            _cnt++;

            this._datas.Add(data);
        }

        /// <summary>
        /// レシートが存在するか判定
        /// </summary>
        public bool ExistReceipt(string receiptData) {

            for (int i = 0; i < this._datas.Count; i++)
            {
                Dictionary<string, string> data = this._datas[i];
                // Matches by exact text. A match counts only while its flg parses to 0, so a
                // finished receipt returns false; among duplicates, any unfinished copy returns
                // true.
                if (data["receipt"] == receiptData)
                {
                    int flg = int.Parse(data["flg"].ToString());
                    if (flg == 0) // 処理終了フラグ
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// レシートに処理終了フラグを立てる
        /// </summary>
        public void SetEndFlag(string receiptData)
        {

            // Flags every record that carries this receipt, not just the first; an unknown receipt
            // changes nothing.
            for (int i = 0; i < this._datas.Count; i++)
            {
                Dictionary<string, string> data = this._datas[i];
                if (data["receipt"] == receiptData)
                {
                    data["flg"] = "1";  // 処理終了フラグ
                }
            }
        }

        public void Dump()
        {
            string dump = string.Empty;

            for (int i = 0; i < this._datas.Count; i++)
            {
                Dictionary<string, string> data = this._datas[i];
                string temp = "cnt:" + data["cnt"] + " date:" + data["date"] + " receipt:" + data["receipt"] + " flg:" + data["flg"] + "\n";
                dump += temp;
            }
            Common.Log2(dump, 1);
        }


        /// <summary>
        /// 全てのレシートデータを取得
        /// </summary>
        public List<Dictionary<string, string>> GetAllData()
        {
            // Returns the live list; Save may replace it, after which a previously returned
            // reference no longer matches what is stored.
            return this._datas;
        }


        /// <summary>
        /// サーバにデータを送れていないのが存在するかどうかを取得
        /// </summary>
        public bool isExistHalfFinished()
        {
            foreach (Dictionary<string, string> data in this._datas)
            {
                // Any value other than "1" counts as unfinished, whereas ExistReceipt tests for 0.
                if (data["flg"] != "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// セーブ
        /// </summary>
        public void Save()
        {
            // Trimming also replaces the in-memory list, so dropped records are gone from this
            // instance, not only from the file.
            this.SetSuitableData();
            string source = LitJson.JsonMapper.ToJson(this._datas);
            TextUtil.SaveTextFile_Cryptography(GetFileName(), source, "YOUR_CRYPTO_KEY");
        }

        /// <summary>
        /// きれいにして返す
        /// </summary>
        private void SetSuitableData()
        {
            const int save_buy_count = 30;
            if (this._datas.Count > save_buy_count)
            {
                List<Dictionary<string, string>> new_datas = new List<Dictionary<string, string>>();
                for (int i = 0; i < save_buy_count; i++)
                {
                    // Keeps the newest 30 in order: with 35 records, index runs from 35-30+0=5 up
                    // to 34, dropping records 0 to 4.
                    int index = this._datas.Count - save_buy_count + i;
                    new_datas.Add(this._datas[index]);
                }
                this._datas = new_datas;
            }
        }


        /// <summary>
        /// ロード
        /// </summary>
        public bool Load()
        {
            if (System.IO.File.Exists(GetFileName()) == false)
            {
                // No file means no saved receipts and counts as success; only a decryption error
                // returns false.
                return true;
            }
            int errcode;
            string source = TextUtil.LoadTextFile_Cryptography(GetFileName(), "YOUR_CRYPTO_KEY", out errcode);
            if (errcode != 0)
            {
                return false;
            }

            Dictionary<string, object> array_data_dic = Common.JsonData2DictionaryEx_array(LitJson.JsonMapper.ToObject(source));
            int max_cnt = 1;

            // Pre-fills slots so that records can be placed by array index below; the indices
            // count from position 0 of the list.
            for(int i=0,max=array_data_dic.Count; i<max; i++) {
                this._datas.Add(null);
            }

            foreach (string key in array_data_dic.Keys)
            {
                // Keys are the array positions written as strings, e.g. "0" and "1".
                int index = int.Parse(key);
                Dictionary<string, object> temp_dic = (Dictionary<string, object>)array_data_dic[key];
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // 文字列系ディクショナリへ変換
                foreach (string temp_key in temp_dic.Keys)
                {
                    // Every value is stored as its ToString text, matching the string-only records
                    // that AddReceipt builds.
                    dic[temp_key] = temp_dic[temp_key].ToString();
                }

                int cnt = int.Parse(dic["cnt"]);
                if (cnt > max_cnt) {
                    max_cnt = cnt;
                }

                this._datas[index] = dic;
            }

            // E.g. a highest cnt of 12 gives _cnt 13; with no records, max_cnt stays 1 and _cnt
            // becomes 2.
            this._cnt = max_cnt+1;
            return true;
        }

        private string GetFileName()
        {
            return Common.GetLocalFilePath(FILE_PATH);
        }
    }
}
