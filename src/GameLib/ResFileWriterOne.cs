/*
 * Writes a byte array to _rootDicrectory plus _fileName off the main thread and reports back
 * through a callback. Write starts a coroutine on GameMgr's system MonoBehaviour, which waits on a
 * static counter shared by all writers. It then runs the virtual WriteCoroutine on a
 * below-normal-priority thread and polls _isEnd each frame. Finally it decrements the counter and
 * calls the callback on the main thread. Overrides of WriteCoroutine must set _isEnd when done, or
 * the coroutine keeps waiting.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System;
using GameLib;

namespace GameLib
{
	public class ResFileWriterOne
	{
		// 1とすることで擬似的にシングルスレッドにしている（処理の分散はさせているが同時には動かさない）
		protected const int LIMIT_WRITE_COUNT = 1;

		private Action _onEndFileWrite;

		public string _rootDicrectory;
		public string _fileName;
		protected byte[] _inputData;
		protected bool _isEnd;

		public ResFileWriterOne()
			: base()
		{
		}

		/// <summary>
		/// Shared by every instance and subclass; it is changed only inside the coroutine, and
		/// therefore only on the main thread.
		/// </summary>
		protected static int _write_count = 0;
		public void Write(byte[] data, Action callback)
		{
			this._onEndFileWrite = callback;

			UnityEngine.MonoBehaviour mono = GameMgr.GetInstance().GetSystemMonobehaviour();

			mono.StartCoroutine(this.WriteCoroutineMain(data));
		}

		private IEnumerator WriteCoroutineMain(byte[] data)
		{

			this._inputData = data;
			this._isEnd = false;

			while (_write_count > LIMIT_WRITE_COUNT)
			{
				yield return 0;
			}
			_write_count++;

			//スレッド版
			Thread t = new Thread(this.WriteCoroutine);
			t.Priority = ThreadPriority.BelowNormal;
			t.Start();


			while (!this._isEnd)
			{
				yield return 0;
			}

			_write_count--;
			Common.Log2("file write:" + _fileName, 1);

			this._onEndFileWrite();
		}
		protected virtual void WriteCoroutine()
		{


			// Loops until the file exists after writing, sleeping 500 ms between attempts; an
			// exception is kept in ex for reporting and the loop continues.
			Exception ex = null;
			int trycount = 0;
			string path = this._rootDicrectory +this._fileName;

			while (true) {
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, _inputData);
					// 最後に書き終わったかチェック（失敗する端末がいるかも知れないのでチェック。大きいファイル書き込み時なども失敗するので）
					if (File.Exists(path))
					{
						this._isEnd = true;
						break;
					}
				}
				catch (Exception e)
				{
					ex = e;
				}
				trycount ++;
				// Reports only once, when the attempt count reaches exactly 10; later failures
				// keep retrying without further reports.
				if (trycount == 10) {
					CrashReport.AddTyousaMsg("ResFileWriter Thread Error:" + this._fileName);
					if (ex != null) {
						CrashReport.ReportLocalLogicalError(ex.GetType().ToString(), ex.StackTrace);
						Console.Write("ResFileWriter Thread ocuured an Exception:" + ex.GetType() + Environment.NewLine + ex.StackTrace);
						Common.Log("ResFileWriter Thread ocuured an Exception:" + ex.GetType() + Environment.NewLine + ex.StackTrace);
					} else {
						CrashReport.ReportLocalLogicalError("many times retry", "no stack");
					}
				}

				Thread.Sleep(500);
			}
		}

		public virtual bool Exist(){

			// Plain concatenation, so _rootDicrectory needs its own trailing separator.
			string path = this._rootDicrectory +this._fileName;
			return File.Exists(path);
		}

		/// <summary>
		/// Reads four bytes at index as a little-endian int, e.g. 03 00 00 00 gives 3; on
		/// big-endian hosts those bytes are reversed inside the source array itself.
		/// </summary>
		protected static int readInt32(byte[] byteAry, int index)
		{
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(byteAry, index, 4);
			}

			return BitConverter.ToInt32(byteAry, index);
		}
	}
}
