/*
 * Holds one guide step's configuration and its lifecycle from None to Running to End.
 * CheckCondition requires every trigger condition to pass, and CheckSpecialCondition tests a skill
 * index. DoAction then marks the step running and runs its start actions with the event id.
 * Clicked object names go to CheckCompleteCondition, which can only succeed while the step is
 * running and moves it to End. AfterEventAction runs the end actions separately, so callers must
 * invoke it themselves after completion.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 一个引导步骤: 触发条件满足时执行开始动作, 完成条件满足后执行结束动作
	/// </summary>
	public class LJGuideEvent
	{
		public enum GuideEventState
		{
			None = 0,
			Running,
			End
		}

		public int mEventID;
		/// <summary>
		/// When true, a running step completes on any CheckCompleteCondition call, even one with a
		/// null or empty name.
		/// </summary>
		public bool ExceptionEvent;
		private int mNextId;
		private string mCompleteId;
		private bool mForceGuide;
		private string mCircleTarget;
		private string mCompleteCondition;
		private bool mDynamicClick;
		/// <summary>
		/// Only DoAction, a completing click or SetState change this. A step that is not Running
		/// can never complete.
		/// </summary>
		private GuideEventState mState = GuideEventState.None;
		private LJGuideCondition mSpecialCondition;
		private List<LJGuideCondition> mTriggleConditions = new List<LJGuideCondition>();
		private List<LJGuideAction> mTriggleActions = new List<LJGuideAction>();
		private List<LJGuideAction> mAfterActions = new List<LJGuideAction>();

		public void InitData(int eventId, int nextId, string completeId, bool forceGuide, string circleTarget, string completeCondition)
		{
			mEventID = eventId;
			mNextId = nextId;
			mCompleteId = completeId;
			mForceGuide = forceGuide;
			mCircleTarget = circleTarget;
			mCompleteCondition = completeCondition;
		}

		public void SetDynamicClick(bool dynamicClick)
		{
			mDynamicClick = dynamicClick;
		}

		public void SetForceGuide(bool forceGuide)
		{
			mForceGuide = forceGuide;
		}

		public void ChangeNexitId(int nextId)
		{
			mNextId = nextId;
		}

		public int GetNextID()
		{
			return mNextId;
		}

		public void ChangeCompleteCondition(string completeCondition)
		{
			mCompleteCondition = completeCondition;
		}

		public GuideEventState GetState()
		{
			return mState;
		}

		public void SetState(GuideEventState state)
		{
			mState = state;
		}

		public void AddTriggleCondition(LJGuideCondition condition)
		{
			mTriggleConditions.Add(condition);
		}

		public void SetSpecialCondition(LJGuideCondition condition)
		{
			mSpecialCondition = condition;
		}

		/// <summary>
		/// Null actions are dropped so the action loops never meet a null entry.
		/// </summary>
		public void AddTriggleAction(LJGuideAction action)
		{
			if (action != null)
			{
				mTriggleActions.Add(action);
			}
		}

		public void AddAfterAction(LJGuideAction action)
		{
			if (action != null)
			{
				mAfterActions.Add(action);
			}
		}

		/// <summary>
		/// 所有触发条件都满足(面板条件与打开的面板名比较)
		/// </summary>
		public bool CheckCondition(string openPanel)
		{
			// An empty condition list passes. Otherwise the scan stops at the first failing
			// condition.
			foreach (LJGuideCondition condition in mTriggleConditions)
			{
				if (!condition.IsPassed(openPanel))
				{
					return false;
				}
			}
			return true;
		}

		public bool CheckSpecialCondition(int index)
		{
			// With no special condition set, every index passes.
			return mSpecialCondition == null || mSpecialCondition.IsPassed(index);
		}

		/// <summary>
		/// 开始: 进入运行状态并执行开始动作
		/// </summary>
		public void DoAction()
		{
			mState = GuideEventState.Running;
			foreach (LJGuideAction action in mTriggleActions)
			{
				action.DoAction(mEventID);
			}
		}

		/// <summary>
		/// 完成条件: 点击的对象名在完成条件('|'分隔)中, 无完成条件时为圈住的对象; 例外步骤任意关闭即完成
		/// </summary>
		public bool CheckCompleteCondition(string name)
		{
			if (mState != GuideEventState.Running)
			{
				return false;
			}
			bool passed = ExceptionEvent;
			if (!passed && !string.IsNullOrEmpty(name))
			{
				// Without a completion list, only a click on the circled target completes the
				// step. For example, the list "btnA|btnB" completes on a click of btnB but not of
				// btnC.
				if (string.IsNullOrEmpty(mCompleteCondition))
				{
					passed = name == mCircleTarget;
				}
				else
				{
					passed = LJStringConverter.StringToList<string>(mCompleteCondition, '|').Contains(name);
				}
			}
			if (passed)
			{
				mState = GuideEventState.End;
			}
			return passed;
		}

		public void AfterEventAction()
		{
			foreach (LJGuideAction action in mAfterActions)
			{
				action.DoAction(mEventID);
			}
		}
	}
}
