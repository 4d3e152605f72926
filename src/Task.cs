/*
 * Wraps an IEnumerator so it can be run, paused and stopped on TaskManager's object. Start
 * launches CallWrapper there, which steps the enumerator by hand, and the Finished event reports
 * at the end whether Stop was called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Task
{
	
	public delegate void FinishedHandler(bool manual);

	IEnumerator coroutine;

	bool running;
	/**是否正在运行*/
	bool paused;

	bool stopped;

	bool started;

	public Task(IEnumerator c)
	{
		coroutine = c;
		started = false;
	}
		
	/**是否正在运行*/
	public bool Running
	{
		get { return running; }
	}
		
	/**本任务是否暂停*/
	public bool Paused
	{
		get { return paused; }
	}

	/**本任务是否已和所在的任务管理器建立了联系*/
	public bool Started
	{
		get{return started;}
	}

	public event FinishedHandler Finished;

	public override string ToString()
	{
		return coroutine.ToString();
	}

	/// <summary>
	/// 暂停任务
	/// </summary>
	public void Pause()
	{
		paused = true;
	}

	/// <summary>
	/// 恢复暂停
	/// </summary>
	public void Unpause()
	{
		paused = false;
	}

	/// <summary>
	/// 开始任务
	/// </summary>
	public void Start ()
	{
		running = true;
		TaskManager.Instance.StartCoroutine (CallWrapper (0f) );
		started = true;
	}

	public void Start (float waitTime)
	{
		running = true;
		TaskManager.Instance.StartCoroutine (CallWrapper (waitTime) );
		started = true;
	}

	/// <summary>
	/// 停止任务的执行
	/// </summary>
	public void Stop()
	{
		stopped = true;
		running = false;
	}

	/// <summary>
	/// After the initial wait, each frame either yields null while paused or advances the inner
	/// enumerator and yields its Current, so nested waits still work. Stop takes effect only at the
	/// next loop check.
	/// </summary>
	IEnumerator CallWrapper(float waitTime)
	{			
		yield return new WaitForSeconds (waitTime);
		IEnumerator e = coroutine;
		while(running)
		{
			if(paused)
				yield return null;
			else
			{
				if(e != null && e.MoveNext() )
				{
					yield return e.Current;
				}
				else
				{
					running = false;
				}
			}
		}
						
		FinishedHandler handler = Finished;
		if(handler != null)
		{
			handler (stopped);
		}
	}
}
