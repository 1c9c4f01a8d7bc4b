/*
 * Runs caller work on background threads through a pool of at most 20 slots, queuing extra work in
 * a wait list until a slot frees. EntryThread wraps the work in a ThreadTask, claims a slot and
 * starts it, or else the task waits. Each started task watches its own thread from a coroutine on
 * its owning MonoBehaviour, runs its end callback on the main thread, then calls NextThreadTask to
 * free its slot and start the oldest waiting task. All pool state is static with no locking, and
 * the shown calls into it run from coroutines on the main thread.
 */
using System.Threading;
using UnityEngine;

namespace Amazing
{
	public static class ThreadManager
	{
		/// <summary>
		/// EntryThreadPool accepts new tasks only in NONE or RUN; EntryThreadFromWait and
		/// NextThreadTask act only in RUN.
		/// </summary>
		public enum Status : int
		{
			NONE	= 0,
			RUN		= 1,
			STOP	= 2,
			DELETE	= 3,
		}

		/// <summary>
		/// _maxTaskNum limits how much of the 20-slot array is used; SetMaxTask can lower it but
		/// never raise it past the array length.
		/// </summary>
		private const int LIMIT_TASK_NUM = 20;
		private static int _maxTaskNum = LIMIT_TASK_NUM;
		private static ThreadTask[] _taskPool = new ThreadTask[LIMIT_TASK_NUM];
		private static System.Collections.Generic.List<ThreadTask> _taskWaitList = new System.Collections.Generic.List<ThreadTask>();
		/// <summary>
		/// Slot where the circular free-slot search starts; after a successful claim it holds the
		/// claimed index, which is then passed to StartThread.
		/// </summary>
		private static int _searchTaskIndex = 0;
		/// <summary>
		/// Count of claimed slots, compared with _maxTaskNum by IsTaskNumOver.
		/// </summary>
		private static int _taskNum = 0;
		private static Status _threadStatus = Status.NONE;
		public static int TaskNum{ get { return _taskNum; } }
		public static int TaskWaitNum{ get { return _taskWaitList.Count; } }
		/// <summary>
		/// Values above 20 are clamped to 20; there is no lower clamp, so with no tasks running a
		/// value of 0 makes IsTaskNumOver true and every new task waits.
		/// </summary>
		public static void SetMaxTask( int maxNum )
		{
			if( maxNum > LIMIT_TASK_NUM )
			{
				maxNum = LIMIT_TASK_NUM;
			}
			_maxTaskNum = maxNum;
		}

		/// <summary>
		/// Returns the task whether it started or was queued; the first successful start moves the
		/// manager from NONE to RUN.
		/// </summary>
		public static ThreadTask EntryThread( MonoBehaviour belong, ThreadTask.threadFunctionDelegate threadFunction, ThreadTask.ThreadEndDelegate threadEndCall = null, ThreadTask.ThreadCancelDelegate threadCancelCall = null
        ,object threadData1 = null, object threadData2 = null, object threadData3 = null, object threadData4 = null )
		{
			ThreadTask newTask = new ThreadTask( belong, threadFunction, threadEndCall, threadCancelCall, threadData1, threadData2, threadData3, threadData4 );
			if( EntryThreadPool(newTask) )
			{
				newTask.StartThread( _searchTaskIndex );
				ChangeStatus( Status.RUN );
			}
            else
			{
				_taskWaitList.Add(newTask);
			}
			return newTask;
		}

		/// <summary>
		/// Scans slots circularly from _searchTaskIndex for a null entry, trying at most
		/// _maxTaskNum slots. Example with a max of 3, slots [A, null, B] and search index 2: slot
		/// 2 is taken, 3 wraps to 0 (taken), slot 1 is free, so it is claimed with count at 2.
		/// </summary>
		private static bool EntryThreadPool( ThreadTask addTask )
		{
			if( _threadStatus != Status.NONE && _threadStatus != Status.RUN )
			{
				return false;
			}
			if( IsTaskNumOver() )
			{
				return false;
			}
			int count = 0;
			while( _taskPool[_searchTaskIndex] != null && count < _maxTaskNum )
			{
				_searchTaskIndex++;
				if( _searchTaskIndex >= _maxTaskNum )
				{
					_searchTaskIndex = 0;
				}
				count++;
			}
			if( count >= _maxTaskNum )
				return false;
			_taskPool[_searchTaskIndex] = addTask;
			_taskNum++;
			return true;
		}

		/// <summary>
		/// Moves at most one waiting task into the pool per call, oldest first; if the pool is full
		/// the task stays at the head of the list.
		/// </summary>
		private static void EntryThreadFromWait()
		{
			if( _threadStatus != Status.RUN )
			{
				return;
			}
			if( _taskWaitList != null && _taskWaitList.Count > 0 )
			{
				if( EntryThreadPool( _taskWaitList[0] ) )
				{
					_taskWaitList[0].StartThread( _searchTaskIndex );
					_taskWaitList.RemoveAt(0);
					Debug.Log("順番待ちスレッドの動作開始");
				}
			}
		}
		
		private static void ChangeStatus( Status state )
		{
			_threadStatus = state;
		}
		private static Status GetStatus()
		{
			return _threadStatus;
		}
		private static bool IsTaskNumOver()
		{
			if( _taskNum >= _maxTaskNum )
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Called from a task's coroutine after its end callback: it clears the finished slot,
		/// decrements the count and promotes one waiting task. An index of -1 skips the slot
		/// clearing.
		/// </summary>
		public static void NextThreadTask( int taskIndex )
		{
			if( _threadStatus != Status.RUN )
			{
				return;
			}
			if( _taskPool != null && taskIndex != -1 )
			{
				_taskPool[taskIndex].AbortThread();
				_taskPool[taskIndex] = null;
			}
			_taskNum--;
			EntryThreadFromWait();
		}

		/// <summary>
		/// Aborts pooled tasks whose owner is gone or whose index is -1, and waiting tasks whose
		/// owner is gone (a waiting task has not started, so its index is always -1). The wait list
		/// is walked backwards so a removal does not shift entries not yet visited.
		/// </summary>
		public static void CleanThread()
		{
			int num = _taskPool.Length;
			for( int i=0; i<num; i++ )
			{
				Debug.Log("CleanThread _taskPool[" + i + "] = " + _taskPool[i]);
				if( _taskPool[i] != null )
				{
					int index = _taskPool[i].ThreadIndex;
					MonoBehaviour belong = _taskPool[i].Belong;
					Debug.Log("CleanThread index = " + index);
					Debug.Log("CleanThread belong = " + belong);
					if( index == -1 || belong == null )
					{
						AbortThread(i);
					}
				}
			}
			int waitNum = _taskWaitList.Count;
			Debug.Log("CleanThread waitNum = " + waitNum);
			for( int i=waitNum-1; i>=0; i-- )
			{
				int index = _taskWaitList[i].ThreadIndex;
				MonoBehaviour belong = _taskWaitList[i].Belong;
				if( belong == null )
				{
					if( _taskWaitList[i] != null )
					{
						int status = _taskWaitList[i].ThreadIndex;
						MonoBehaviour ent = _taskWaitList[i].Belong;
						if( ent == null )
						{
							_taskWaitList[i].AbortThread();
							_taskWaitList.Remove(_taskWaitList[i]);
						}
					}
				}
			}
		}

		/// <summary>
		/// The index overload ignores -1, so a task that holds no slot (waiting, finished or
		/// already aborted) is left untouched.
		/// </summary>
		public static void AbortThread( ThreadTask task )
		{
			if( task != null )
			{
				AbortThread(task.ThreadIndex);
			}
		}

		/// <summary>
		/// After stopping and clearing the slot, the count drops and one waiting task may take the
		/// freed slot.
		/// </summary>
		public static void AbortThread( int taskIndex )
		{
			Debug.Log("AbortThread taskIndex = " + taskIndex);
			if( taskIndex == -1 )
			{
				return;
			}
			Debug.Log( "AbortThread _taskPool[" + taskIndex + "] = " + _taskPool[taskIndex] );
			if( _taskPool[taskIndex] != null )
			{
				_taskPool[taskIndex].AbortThread();
				_taskPool[taskIndex] = null;
			}
			_taskNum--;
			EntryThreadFromWait();
		}

		public static void AbortThreadAll()
		{
			// DELETE makes each AbortThread call below skip promoting waiting tasks, and makes
			// EntryThreadPool refuse new ones until the status returns to NONE.
			ChangeStatus( Status.DELETE );
			int max = _taskPool.Length;
			for( int i=0; i<max; i++ )
			{
				AbortThread( i );
			}
			// Waiting tasks were never started, so their AbortThread only clears their index and
			// running flag.
			int num = _taskWaitList.Count;
			for( int i=num-1; i>=0; i-- )
			{
				_taskWaitList[i].AbortThread();
				_taskWaitList.Remove( _taskWaitList[i] );
			}
			// The count is reset after the loops because the pool and wait list are now empty.
			_taskNum = 0;
			ChangeStatus( Status.NONE );
		}

		public static void ShowActiveThreadDebugLog()
		{
		}
	}

	/// <summary>
	/// Wraps one delegate run on its own Thread, with optional end and cancel callbacks and four
	/// data slots that callbacks can read back.
	/// </summary>
	public class ThreadTask
	{
		public delegate void threadFunctionDelegate( ThreadTask task );
		private threadFunctionDelegate _threadFunction;
		public delegate void ThreadEndDelegate( ThreadTask task );
		private ThreadEndDelegate _threadEndCall;
		public delegate bool ThreadEndCheckDelegate();
		public delegate void ThreadCancelDelegate();
		private ThreadCancelDelegate _threadCancelCall;
		private Thread _thread;
		/// <summary>
		/// AssetManager's end callback reads threadData2 and threadData3 back from the task.
		/// </summary>
		public object threadData1 = null;
		public object threadData2 = null;
		public object threadData3 = null;
		public object threadData4 = null;
		/// <summary>
		/// _isRunning is true from StartThread until the end callback runs or the task is aborted.
		/// </summary>
		private bool _isRunning;
		/// <summary>
		/// Set by the worker thread when the delegate returns, but only if the task was not aborted
		/// meanwhile.
		/// </summary>
		private bool _isThreadEnd;
		private MonoBehaviour _belong;
		/// <summary>
		/// Pool slot index; -1 means the task holds no slot.
		/// </summary>
		private int _index = -1;

		public object commonParam = null;
		public object endFunction = null;

		public ThreadTask( MonoBehaviour belong, threadFunctionDelegate threadFunction, ThreadEndDelegate threadEndCall = null, ThreadCancelDelegate threadCancelCall = null
		                  ,object data1 = null , object data2 = null, object data3 = null, object data4 = null )
		{
			_belong = belong;
			this._threadFunction = threadFunction;
			this._threadEndCall = threadEndCall;
			this._threadCancelCall = threadCancelCall;
			threadData1 = data1;
			threadData2 = data2;
			threadData3 = data3;
			threadData4 = data4;
			this._isRunning = false;
			this._isThreadEnd = false;
			// The thread is only created here; StartThread starts it.
			_thread = new Thread( ThreadFanction );
		}

		public MonoBehaviour Belong{ get { return _belong; } }
		public int ThreadIndex{ get { return _index; } }
		
		/// <summary>
		/// Starts the worker and a watching coroutine on the owner, so belong must not be null when
		/// this is called.
		/// </summary>
		public void StartThread( int taskIndex )
		{
			_index = taskIndex;
			_isRunning = true;
			_thread.Start();
			_belong.StartCoroutine( WaitThreadLoopEnd() );
		}

		/// <summary>
		/// Runs on the worker thread; the _isRunning check keeps an aborted task from ever looking
		/// finished to the coroutine.
		/// </summary>
		private void ThreadFanction()
		{
			if( _threadFunction != null )
			{
				_threadFunction( this );
			}
			if( _isRunning )
			{
				_isThreadEnd = true;
			}
		}

		/// <summary>
		/// A long-running delegate can poll this to stop early, since AbortThread clears _isRunning
		/// before it waits.
		/// </summary>
		public bool IsThreadStart()
		{
			return ( !_isThreadEnd && _isRunning );
		}

		public bool IsThreadEnd()
		{
			bool end = false;
			Debug.Log("IsThreadEnd() \n" +
				"_thread = " + _thread + "\n" +
				"_isThreadEnd = " + _isThreadEnd +"\n" +
				"_isRunning = " + _isRunning ); 
			// A task that was never started or was aborted also counts as ended.
			if( _thread == null || _isThreadEnd || !_isRunning )
			{
				end = true;
			}
			return end;
		}

		/// <summary>
		/// For a running task it clears _isRunning, then Join blocks the caller until the delegate
		/// returns, then the cancel callback runs and all references are cleared. For an ended task
		/// only the index and running flag are cleared, so no cancel callback runs.
		/// </summary>
		public void AbortThread()
		{
			Debug.Log("AbortThread()");
			if( IsThreadEnd() )
			{
				Debug.Log("AbortThread() Ended");
				_index = -1;
				_isRunning = false;
				return;
			}
			_index = -1;	
			_isRunning = false;
			_thread.Join();
			_thread = null;
			if( _threadCancelCall != null )
				_threadCancelCall();
			ResetThread();
		}
		
		/// <summary>
		/// Drops every reference the task holds, including its owner and delegates, and returns its
		/// flags to the unstarted state.
		/// </summary>
		public void ResetThread()
		{
			_belong = null;
			_threadFunction = null;
			_threadEndCall = null;
			_threadCancelCall = null;
			_thread = null;
			threadData1 = null;
			threadData2 = null;
			threadData3 = null;
			threadData4 = null;
			_isRunning = false;
			_isThreadEnd = false;
			_index = -1;
			commonParam = null;
			endFunction = null;
		}

		/// <summary>
		/// Runs on the owner's main thread, checking once per frame; the first yield waits one
		/// frame.
		/// </summary>
		private System.Collections.IEnumerator WaitThreadLoopEnd()
		{
			yield return null;
			
			while( !_isThreadEnd && _isRunning )
			{
				yield return null;
			}
			// _isRunning is false here if AbortThread ran, which skips the end callback and the
			// slot release; otherwise the cancel callback is dropped and the end callback runs on
			// the main thread.
			if( _isRunning )
			{
				_threadCancelCall = null;
				if( _threadEndCall != null )
				{
					_threadEndCall( this );
				}
				_isRunning = false;
			
				// _index still holds the slot here because the task was not aborted.
				ThreadManager.NextThreadTask(_index);
			}
		}
	}
}
