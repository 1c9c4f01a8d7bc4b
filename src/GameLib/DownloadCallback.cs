namespace GameLib
{
    /// <summary>
    /// ダウンロード完了コールバック.
    /// </summary>
    internal delegate void DownloadCallback(string fileName);
}
