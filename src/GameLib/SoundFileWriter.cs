/*
 * Unpacks a bundle of sound files from the byte array given to Write, replacing the base class's
 * single-file write. The data starts with an int32 file count followed by that many int32 sizes.
 * The first sized block is a UTF-8 name list, and each later block is one sound file, saved as
 * root plus _outFolder plus its name plus the platform's audio extension. Once all are written, an
 * empty file at root plus _fileName marks completion, which Exist checks.
 */
using System.IO;
using System.Text;
using GameLib;

namespace GameLib
{
	public class SoundFileWriter : ResFileWriterOne
	{
		public string _outFolder;
		public SoundFileWriter()
			: base()
		{
		}
		protected override void WriteCoroutine()
		{
			Common.Log2(" ketugou file ", 1);

			//ファイル数
			int index = 0;
			int fileNum = readInt32(this._inputData, index);
			index += 4;

			//ファイルのサイズ
			int[] sizes = new int[fileNum];
			for (int i = 0; i < fileNum; i++)
			{
				sizes[i] = readInt32(this._inputData, index);
				index += 4;
			}

			//ファイル名
			string names = Encoding.UTF8.GetString(this._inputData, index, sizes[0]);
			// E.g. a count of 3 gives a 16-byte header (4 + 3×4), then the name list at offset 16
			// with length sizes[0], then two sound blocks.
			index += sizes[0];

			// Names are separated by space, CR, LF, and empty pieces are dropped.
			byte[] splitBytes = { (byte)' ', 13, 10 };
			string del = System.Text.Encoding.UTF8.GetString(splitBytes);
			string[] divdString = { del };
			string[] allFileNames = names.Split(divdString, System.StringSplitOptions.RemoveEmptyEntries);

			string soundExtension = AudioManager.GetAudioFileExtension();
			string rootDicrectory = this._rootDicrectory + this._outFolder;

			Directory.CreateDirectory(Path.GetDirectoryName(rootDicrectory));
			// Runs fileNum - 1 times because the first block is the name list; iteration i pairs
			// name i with the block sized sizes[1 + i].
			for (int i = 0; i < fileNum - 1; i++)
			{
				string fileNameOne = GetOneFileName(allFileNames[i]);
				string path = rootDicrectory + fileNameOne + soundExtension;
				if (!IsInsideFolder(rootDicrectory, path))
				{
					Common.Log2(" skipFile : " + path, 1);
					// The skipped block's bytes are still stepped over, so the next file's offset
					// stays aligned.
					index += sizes[1 + i];
					continue;
				}
				Common.Log2(" saveFile : " + path, 1);
				while (true)
				{
					FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
					fs.Write(this._inputData, index, sizes[1 + i]);
					index += sizes[1 + i];
					fs.Close();
					if (File.Exists(path))
					{
						break;
					}
				}
			}

			//全部んfアイルの最後はリストが入っているので、終了フラグを書く
			string end_path = this._rootDicrectory + this._fileName;
			FileStream fs_endFlag = new FileStream(end_path, FileMode.Create, FileAccess.Write);
			fs_endFlag.Close();
			this._isEnd = true;
		}
		public override bool Exist()
		{
			string path = this._rootDicrectory + this._fileName;

			return File.Exists(path);
		}
		private static bool IsInsideFolder(string rootDicrectory, string path)
		{
			// Resolves the base folder and appends a separator, so a sibling such as snd2 does not
			// pass as inside snd. E.g. root /data/snd/ with name ../x resolves to /data/x plus the
			// extension and is skipped.
			string folder = Path.GetDirectoryName(rootDicrectory);
			string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? (string.IsNullOrEmpty(rootDicrectory) ? "." : rootDicrectory) : folder);
			if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				baseFull += Path.DirectorySeparatorChar;
			}
			string full = Path.GetFullPath(path);
			return full.StartsWith(baseFull, System.StringComparison.Ordinal);
		}
		public virtual string GetOneFileName(string fileNames)
		{
			return fileNames;
		}
	}
	public class CharaSoundFileWriter : SoundFileWriter
	{
		public int _charaId;
		public CharaSoundFileWriter()
			: base()
		{
		}
		public override string GetOneFileName(string fileNames)
		{
			// Appends the character ID padded to at least four digits: name voice with ID 12 gives
			// voice_0012.
			return fileNames + string.Format("_{0:D4}", _charaId);
		}
	}
}
