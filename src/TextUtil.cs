/*
 * Reads and writes text files and wraps text in a reversible XOR scheme keyed by a password. The
 * wrapped form has a 16-byte header whose first 8 characters are the CRC32 hex of the body, and
 * reading fails when that CRC does not match. EncryptText and DecryptText work in Base64 text,
 * while DecryptServerRes works directly on raw bytes. GetGameText converts colour markers and
 * line-break rules into display text.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// テキストファイル関連のユーティリティ
/// </summary>
class TextUtil {
    /// <summary>
    /// テキストをファイルに出力。UTF8で出力
    /// </summary>
    /// <param name="file_path"></param>
    /// <param name="str"></param>
    /// <param name="file_mode">上書きしたい場合はFileMode.Create</param>
    public static void SaveTextFile(string file_path, string str, FileMode file_mode = FileMode.Create) {
        // FileMode.Create truncates the file first. FileMode.Open writes from the start and leaves
        // any longer old tail in place. StreamWriter writes UTF-8 by default.
        using (FileStream fs = new FileStream(file_path, file_mode))
        using (StreamWriter sw = new StreamWriter(fs)) {
            sw.Write(str);
        }
    }


    /// <summary>
    /// テキストを全て読み込む。ReadToEend
    /// </summary>
    /// <param name="file_path"></param>
    /// <returns></returns>
    public static string LoadTextFile(string file_path) {
        string ret = string.Empty;
        // StreamReader honours a byte-order mark and otherwise reads UTF-8.
        using (StreamReader sr = new StreamReader(file_path)) {
            ret = sr.ReadToEnd();    //全部読む
        }
        return ret;
    }

    //汚い方法。だけど動く
    protected static void WriteMS_fromString(MemoryStream dest, string src_str) {
        // Appends the UTF-8 bytes at the stream's current position.
        byte[] work_buffer = Encoding.UTF8.GetBytes(src_str);
        dest.Write(work_buffer, 0, work_buffer.Length);
    }


    //暗号化テキストファイルの保存
    public static void SaveTextFile_Cryptography(string file_path, string str, string password) {
        // The file holds Base64 text, which LoadTextFile_Cryptography reverses through
        // DecryptText.
        string work_text = EncryptText(str, password);
        SaveTextFile(file_path, work_text, FileMode.Create);
    }
    //暗号化テキストファイルの読み込み
    public static string LoadTextFile_Cryptography(string file_path, string password, out int error_id) {
        string load_text = LoadTextFile(file_path);

        return DecryptText(load_text, password, out error_id);
    }


    /// <summary>
    /// CRC32をカリカリとテキストで出してきます
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string GetCalcCRC32(string str) {
        byte[] body_byte_ary = Encoding.UTF8.GetBytes(str);
        return GetCalcCRC32(body_byte_ary, 0, body_byte_ary.Length);
    }

    /// <summary>
    /// CRC32をカリカリとテキストで出してきます
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    public static string GetCalcCRC32(byte[] data, int offset, int size) {
        // Rendered as lowercase hex and left-padded to 8 characters. For example, 0x1a2b becomes
        // "00001a2b". DecryptText depends on this fixed width.
        uint tmp_crc32 = CRC32.Compute(data, offset, size);
        string crc32 = tmp_crc32.ToString("x");
        crc32 = crc32.PadLeft(8, '0');

        return crc32;
    }


    /// <summary>
    /// 文字列を食わせて暗号化テキストを返します。
    /// </summary>
    /// <param name="str"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    public static string EncryptText(string str, string password) {

        byte[] work_byteary = EncryptTextReturnByteAry(str, password);

        return System.Convert.ToBase64String(work_byteary);
    }
    public static byte[] EncryptTextReturnByteAry(string str, string password) {
        // The header is the 8-character CRC of the plain text followed by eight '0' characters.
        // That makes 16 ASCII bytes, which is the 16-byte header DecryptText splits off. The
        // header and the text are XORed together as one buffer.
        string crc32 = GetCalcCRC32(str);

        string headder_text = string.Empty;
        headder_text += crc32;
        headder_text += "00000000";

        byte[] body_byte_ary = CreateDES(headder_text + str, password);

        return body_byte_ary;

    }

    /// <summary>
    /// 文字列を食わせて暗号化テキストを返します。
    /// </summary>
    /// <param name="str"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    public static string EncryptText_old(string str, string password) {
        string crc32 = GetCalcCRC32(str);




        // Unlike EncryptTextReturnByteAry, the header is written without XOR here, and only the
        // body bytes pass through CreateDES.
        string headder_text = string.Empty;
        headder_text += crc32;
        headder_text += "00000000";

        using (MemoryStream ms = new MemoryStream()) {

            //文字列だけを暗号化したもの
            byte[] body_byte_ary = CreateDES(str, password);


            //まずHeaderBodyというテキストのバイト列を作る。その次にHeaderに対する暗号情報を作る
            WriteMS_fromString(ms, headder_text);
            ms.Write(body_byte_ary, 0, body_byte_ary.Length);


            return System.Convert.ToBase64String(ms.ToArray());
        }
    }

    //暗号化テキストを復号する
    public static string DecryptText(string src, string password, out int error_id) {
        byte[] work_byte_ary = null;
        try {
            work_byte_ary = System.Convert.FromBase64String(src);

        } catch (System.Exception e) {
            Common.Log("DATA ERROR:" + e.Message);
            error_id = 3;
            return string.Empty;
        }
        // The same XOR call that applied the scheme removes it, because XOR with the same key byte
        // is its own inverse.
        byte[] dec_byte_ary = TextUtil.CreateDES(work_byte_ary, 0, work_byte_ary.Length, password);
        if (dec_byte_ary.Length < 16) {
            //ヘッダー部が足りなくてアウト
            Common.Log("DATA LEN CHECK ERROR");
            error_id = 2;
            return string.Empty;
        }
        string header = System.Text.Encoding.UTF8.GetString(dec_byte_ary, 0, 16);
        string body = System.Text.Encoding.UTF8.GetString(dec_byte_ary, 16, dec_byte_ary.Length - 16);

        // The CRC is computed on the body after a UTF-8 decode and re-encode, so it matches the
        // sender's value only when the body is valid UTF-8.
        string check_crc32 = TextUtil.GetCalcCRC32(body);
        string chktext = header.Substring(0, 8);
        if (check_crc32 != chktext) {
            //ハッシュ違反
            Common.Log("CRC32 CHECK ERROR");
            error_id = 1;
            return string.Empty;
        }

        error_id = 0;
        return body;

    }

    /// <summary>
    /// 暗号化とか復号化とかにつかえる
    /// </summary>
    /// <param name="src"></param>
    /// <param name="pass"></param>
    /// <returns></returns>
    public static byte[] CreateDES(string src, string pass) {

        byte[] src_data = System.Text.Encoding.UTF8.GetBytes(src);
        return CreateDES(src_data, 0, src_data.Length, pass);
    }
    /// <summary>
    /// Each byte is XORed with the password byte at i modulo the password length. For example, 0x41
    /// with key byte 0x01 gives 0x40, and a second pass gives 0x41 again. src must hold offset+size
    /// bytes, and the password must encode to at least one byte.
    /// </summary>
    public static byte[] CreateDES(byte[] src, int offset, int size, string pass) {
        byte[] pass_char = System.Text.Encoding.UTF8.GetBytes(pass);
        byte[] result = new byte[size];

        for (int i = 0; i < size; i++) {
            result[i] = (byte)(src[i + offset] ^ pass_char[i % pass_char.Length]);
        }

        return result;
    }

    /// <summary>
    /// Works on raw bytes with no Base64 step. It uses the same error ids 2, 1 and 0 as DecryptText
    /// but returns null on failure. The body is copied out and fed byte by byte into an incremental
    /// CRC32 in the same loop.
    /// </summary>
    public static byte[] DecryptServerRes(byte[] buffer, int offset, int size, string password, out int error_id) {
        byte[] tmp_byte = CreateDES(buffer, offset, size, password);

        if (tmp_byte.Length < 16) {
            //ヘッダー部が足りなくてアウト
            Common.Log("DATA LEN CHECK ERROR");
            error_id = 2;
            return null;
        }

        string header;

        header = System.Text.Encoding.UTF8.GetString(tmp_byte, 0, 16);

        int lem = tmp_byte.Length - 16;
        byte[] res_body = new byte[lem];
        CRC32 tmp_crc = new CRC32();
        tmp_crc.Begin();
        for (int i = 0; i < lem; i++) {
            byte tmp_data = tmp_byte[i + 16];
            res_body[i] = tmp_data;
            tmp_crc.InputData(tmp_data);
        }
        tmp_crc.End();
        uint tmp_crc32 = tmp_crc.Value;
        string check_crc32 = tmp_crc32.ToString("x");
        check_crc32 = check_crc32.PadLeft(8, '0');
        string chktext = header.Substring(0, 8);
        if (check_crc32 != chktext) {
            //ハッシュ違反
            Common.Log("CRC32 CHECK ERROR");
            error_id = 1;
            return null;
        }

        error_id = 0;
        return res_body;
    }
    static Dictionary<string, string> TEXT_COLOR = new Dictionary<string, string> {
     {"#RED#","<color=\"red\">"},
     {"#BLUE#","<color=\"blue\">"},
     {"#YELLOW#","<color=\"yellow\">"},
     {"#PINK#","<color=#ff73ae>"},
  };

    /// <summary>
    /// Uses the same marker, "＠" and a_line rules as display text. Null input returns an empty
    /// string before any wrapping.
    /// </summary>
    public static string GetGameText(string a_text, int a_line = 0, bool a_digit = false) {
        string out_text = string.Empty;

        if (a_text != null) {
            foreach (KeyValuePair<string, string> d in TEXT_COLOR) {
                if (a_text.IndexOf(d.Key) != -1) {
                    a_text = a_text.Replace(d.Key, d.Value);
                }
            }
            if (a_text.IndexOf("#COLOR#") != -1) {
                a_text = a_text.Replace("#COLOR#", "</color>");
            }
        }
        if (a_text == null) {
            return out_text;
        }
        if (a_text.IndexOf("＠") == -1) {
            if (a_line > 0) {
                int count = a_line;
                string[] text = Message.SplitMessage(a_text);
                out_text = string.Empty;
                for (int i = 0; i < text.Length; i++) {
                    if ((i != 0) && ((i % count) == 0)) {
                        //改行
                        out_text += "\n";
                    }
                    out_text += text[i];
                }
            } else {
                //分割無し
                out_text = a_text;
            }
        } else {
            out_text = a_text.Replace("＠", "\n");
        }


        //数値かどうか
        if (a_digit) {
            int value = 0;
            if (int.TryParse(out_text, out value)) {
                out_text = value.ToString("#,0");
            }
        }
        return out_text;
    }
}
