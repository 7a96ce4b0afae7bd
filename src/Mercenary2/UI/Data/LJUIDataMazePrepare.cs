/*
 * Carries what the maze fight-prepare panel shows, in a singleton that is recreated after
 * disposal. It holds the maze logic, player data, current boss id and flags, plus a
 * MazePrepareFightInfo with a boss name and description. The prepare logic fills that info from
 * monster config when the boss id is positive.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Data
{
	public class MazePrepareFightInfo
	{
		public string BossName
		{
			get;
			set;
		}
		
		public string Desc
		{
			get;
			set;
		}
	}

	public class LJUIDataMazePrepare : LJUIData
	{

		static private LJUIDataMazePrepare handler=null;
		/// <summary>
		/// An access after disposal returns a new instance whose properties are back to null, 0 and
		/// false.
		/// </summary>
		static public LJUIDataMazePrepare Instance
		{
			get
			{
				if(handler!=null && handler.IsDispose){
					handler=null;
				}
				
				if(handler==null) {
					handler=new LJUIDataMazePrepare();
				}
				return handler;
			}
		}

		public LJDtMazeLogic Maze
		{
			get;
			set;
		}

		public LJDtPlayerMe Pdt
		{
			get;
			set;
		}

		public MazePrepareFightInfo FightInfo
		{
			get;
			set;
		}

		public int CurBossId
		{
			get;
			set;
		}

		public bool SpecialBoss
		{
			get;
			set;
		}

		public bool IsCompleteOnce
		{
			get;
			set;
		}
	}
}
