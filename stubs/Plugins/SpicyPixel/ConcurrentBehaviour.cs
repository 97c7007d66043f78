// Stand-in for the SpicyPixel.Threading plug-in (ConcurrentBehaviour): a task factory whose tasks run on the frame loop.
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace SpicyPixel.Threading
{
	/// <summary>
	/// A MonoBehaviour with a taskFactory whose tasks run on the main thread, one frame's queue a frame,
	/// so that work started from another thread may call the engine.
	/// </summary>
	public class ConcurrentBehaviour : MonoBehaviour
	{
		protected TaskFactory taskFactory;

		FrameTaskScheduler scheduler;

		protected virtual void Awake()
		{
			scheduler = new FrameTaskScheduler();
			taskFactory = new TaskFactory(scheduler);
			StartCoroutine(RunTasks());
		}

		IEnumerator RunTasks()
		{
			while (true) {
				scheduler.RunQueued();
				yield return null;
			}
		}

		/// <summary>Holds queued tasks until the frame loop runs them.</summary>
		class FrameTaskScheduler : TaskScheduler
		{
			readonly Queue<Task> queue = new Queue<Task>();

			protected override void QueueTask(Task task)
			{
				lock (queue) {
					queue.Enqueue(task);
				}
			}

			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
			{
				return false;
			}

			protected override IEnumerable<Task> GetScheduledTasks()
			{
				lock (queue) {
					return queue.ToArray();
				}
			}

			public void RunQueued()
			{
				Task[] tasks;
				lock (queue) {
					tasks = queue.ToArray();
					queue.Clear();
				}
				foreach (Task task in tasks) {
					TryExecuteTask(task);
				}
			}
		}
	}
}
