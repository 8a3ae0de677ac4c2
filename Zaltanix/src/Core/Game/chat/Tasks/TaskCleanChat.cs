/*
 * Task that disposes the injected ChatController as soon as it starts.
 */
using UnityEngine;
using zaltanix.taskmanager;
using Zenject;

namespace zaltanix.core.game.chat.Tasks
{
	public class TaskCleanChat : Task
	{
		[Inject]
		ChatController _chatController;

		protected override void DoStart ()
		{
			_chatController.Dispose ();
		}
	}
}
