/// <summary>
/// CRC-32 (the common one: reflected polynomial 0xEDB88320, start and final value 0xFFFFFFFF), as
/// TextUtil puts it in the header of saved files and server data. Compute does a whole range at
/// once; Begin, InputData for each byte and End do the same a byte at a time into Value.
/// </summary>
public class CRC32
{
	private static uint[] _table = null;

	private uint _crc = 0;

	public uint Value
	{
		get { return _crc; }
	}

	public static uint Compute(byte[] data, int offset, int size)
	{
		CRC32 crc = new CRC32();
		crc.Begin();
		for (int i = offset; i < offset + size; i++)
		{
			crc.InputData(data[i]);
		}
		crc.End();
		return crc.Value;
	}

	public void Begin()
	{
		if (_table == null)
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = ((c & 1) != 0) ? (0xEDB88320u ^ (c >> 1)) : (c >> 1);
				}
				table[n] = c;
			}
			_table = table;
		}
		_crc = 0xFFFFFFFFu;
	}

	public void InputData(byte data)
	{
		_crc = _table[(_crc ^ data) & 0xFF] ^ (_crc >> 8);
	}

	public void End()
	{
		_crc ^= 0xFFFFFFFFu;
	}
}
