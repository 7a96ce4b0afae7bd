/*
 * Plain data holders for one plunder fight: the record's challenger id and random speed, and each
 * side's hero list and parsed player data.
 */
using System.Collections.Generic;

using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    public class LJPlunderInfo
	{
		public LJPlunderRecordInfo RecordInfo;

		public List<LJDtHero> DefendHeros = new List<LJDtHero> ();

		public LJParsePlayer DefendHeroInfo;

		public List<LJDtHero> ChallengerHeros = new List<LJDtHero> ();

		public LJParsePlayer ChallengerHeroInfo;
	}

	public class LJPlunderRecordInfo
	{
		public int ChalengerId;

		public int RandomSpeed;
	}
}
