/*
 * Claims a system-wide named mutex, so a second claimant of the same name gets false from Open.
 */
using System.Threading;
using UnityEngine;

public static class ObretiaMutex
{
	private static Mutex _mutex;
	private static string _threadName;

	static ObretiaMutex()
	{
		_mutex = null;
		_threadName = "Q9xQGWZobArLJD5XpFmGkMrOn0VhfZtX";
	}

	public static bool Open()
	{
		if ( _mutex == null ) {

			bool b;
			_mutex = new Mutex( true, _threadName, out b );

			if ( !b ) {
				_mutex.Close();
				return false;
			}
		}

		return true;
	}

	public static void Close ()
	{
		if ( _mutex != null ) {
			// ReleaseMutex must run on the thread that created the mutex.
			_mutex.ReleaseMutex();
			_mutex.Close();
			_mutex = null;
		}
	}
}
