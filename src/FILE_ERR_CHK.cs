/// <summary>
/// Error ids of the encrypted data files (TextUtil: 1 CRC, 2 too short, 3 base64).
/// </summary>
public enum FILE_ERR_CHK
{
	CHK_SUCCESS = 0,
	CHK_ERR_CRC = 1,
	CHK_ERR_SIZE = 2,
	CHK_ERR_BASE64 = 3,
}
