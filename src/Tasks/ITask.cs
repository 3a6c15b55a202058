using System;

namespace Tasks{
	
	/// <summary>
	/// Execute runs the task. Completion shows through onComplete and isDone.
	/// </summary>
	public interface ITask {
		
		bool isDone {
			get;
		}
		
		// fires when task is completed
		event Action onComplete;
		
		// executes task
		void Execute();
	}
}
