/*
 * Handles a message given its sender object and its LJMsgArgs.
 */
using System;

namespace Cymevel.Mercenary2.Message
{
	public interface IMsgHandler
	{
		void HandleMsg(System.Object sender, LJMsgArgs arg);
	}
}
