/*
 * Lazily creates one persistent TaskManager object that hosts the coroutines of the Tasks it is
 * given. Tasks added through AddTask stay in taskList until their Finished event removes them.
 * While the list is empty, Update starts the pending finish task once and then clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 执行缓存任务
/// </summary>
public class TaskManager : MonoBehaviour
{
        //缓存集合
	public List<Task> taskList;
	//结束任务缓存
	public Task finishTask;
	private static TaskManager mInstance;


	private float time;
	private float lastTime;
	private string lastTaskName;


	public static TaskManager Instance
	{
		get
		{
			// AddComponent runs Awake immediately, so taskList already exists when the instance is
			// returned.
			if ( mInstance==null )
			{
				GameObject manager =  new GameObject ("TaskManager") ;
				manager.name = "TaskManager";
				mInstance = manager.AddComponent<TaskManager>() ;
				ZalvoRo.DontDesotyObjs.GetInstance().AddObj(manager); 
			}

			return mInstance;
		}
	}

	void Awake()
	{
		taskList = new List<Task> ();
	}

	void Update()
	{
		time += Time.deltaTime;
		// A task added with autoStart false stays in the list, so the finish task waits until that
		// task has been started and has completed.
		if(taskList != null && taskList.Count<=0)
		{
			if(finishTask != null)
			{
				finishTask.Start();
				finishTask = null;
			}
		}
	}


	#region AddTask


	public Task AddTask (IEnumerator coroutine, bool autoStart = true/*是否直接就启动*/, float waitTime =0) {
		return AddTask (coroutine,autoStart,waitTime,(Task.FinishedHandler)null);
	}

	public Task AddTask (IEnumerator coroutine, bool autoStart, float waitTime,Task.FinishedHandler onFinished) {
		var task = new Task(coroutine);
		// This removal handler is subscribed first, so the task is already out of taskList when
		// onFinished runs.
		task.Finished +=  (bool manual) => {
			taskList.Remove (task );
		};
		taskList.Add(task);
		if (autoStart) {
			task.Start(waitTime);
		}
		if(onFinished!=null)
		{
			task.Finished +=  (bool manual) =>{
				onFinished(manual);
			};

		}
		return task;
	}

	public Task AddTask (IEnumerator coroutine,float waitTime) {
		return AddTask (coroutine,true,waitTime);
	}

	public Task AddTask (IEnumerator coroutine, Task.FinishedHandler onFinished) {
		return AddTask (coroutine,true,0f,onFinished);
	}


	/// <summary>
	/// 增加一个结束任务，在任务列表为空时执行
	/// </summary>
	/// <returns>返回一个任务.</returns>
	/// <param name="coroutine">要执行的协程</param>
	/// <param name="onFinished">任务执行完之后需要执行的方法.</param>
	public Task AddFinishTask (IEnumerator coroutine, Task.FinishedHandler onFinished = null) 
	{
		var task = new Task(coroutine);
		// Replaces any finish task that has not yet started; the finish task is not added to
		// taskList.
		finishTask = task;
		if(onFinished != null)
		{
			task.Finished +=  (bool manual) =>
			{
				onFinished(manual);
			};
		}
		return task;
	}


	#endregion

}
