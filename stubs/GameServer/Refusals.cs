// Stand-in for the game's server: its refusals. A refused request is answered with
// LJProcessErrorCmd and the error id of its reason (LJProcessErrorProtocol), in the server's range
// of the client's error codes (LJDtError: 128 to 255; the server's own from 172 on); the client
// shows the text of E_S<id> of its language table.
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class RequestHandler
    {
        // the reasons of the refusals, an id each
        private const byte ErrItemsTooFew = 132; // too few items (the client's LJDtError.PropsIsEmpty)
        private const byte ErrInvalid = 172; // a request naming nothing there is, or lacking a field
        private const byte ErrNoFight = 173; // the end of a fight that is not under way
        private const byte ErrDiamondsTooFew = 174; // too few diamonds
        private const byte ErrPriceTooHigh = 175; // a price in a money the player lacks
        private const byte ErrNoMoreToday = 176; // the day's number used up
        private const byte ErrNothingToTake = 177; // an award not earned, or taken
        private const byte ErrNameEmpty = 178; // an empty name
        private const byte ErrMaterialsTooFew = 179; // too few materials or gold
        private const byte ErrAllianceName = 180; // an alliance name empty, too long or taken
        private const byte ErrInAlliance = 181; // a member of an alliance already
        private const byte ErrNoSuchAlliance = 182; // no alliance of that number
        private const byte ErrCannotJoin = 183; // an alliance closed, full, or for higher levels
        private const byte ErrAsksFull = 184; // an alliance with its asks full
        private const byte ErrNoSuchAsk = 185; // no ask that the player may answer
        private const byte ErrAskerTaken = 186; // an asker in an alliance, or the alliance full
        private const byte ErrNoRight = 187; // a rank in the alliance that does not allow it
        private const byte ErrLeaderStays = 188; // a leader leaving, or no alliance to leave
        private const byte ErrWorshipped = 189; // a member worshipped today
        private const byte ErrChapterOpen = 190; // a chapter opened by another than the leader, early or too dear
        private const byte ErrChapterReset = 191; // a chapter reset by another than the leader, or too dear
        private const byte ErrChapterBusy = 192; // a chapter closed, cleared or fought by another member
        private const byte ErrChapterFight = 193; // a chapter that the player may not fight now
        private const byte ErrGoodsAsk = 194; // goods none left of, or a member too new
        private const byte ErrGoodsHand = 195; // goods that cannot be handed out now
        private const byte ErrMazeUnderWay = 196; // another maze under way
        private const byte ErrMazeClosed = 197; // a maze not open at the player's level
        private const byte ErrMazeTeam = 198; // a team that cannot enter the maze
        private const byte ErrMazeCannotGo = 199; // a maze cell out of reach
        private const byte ErrMazeNotPassed = 200; // a maze not passed, or its award taken
        private const byte ErrMazeReset = 201; // no maze to reset, or no resets left today
        private const byte ErrNoExclusive = 202; // a hero with no exclusive equipment
        private const byte ErrNoNextStage = 203; // no next stage of exclusive equipment
        private const byte ErrStarsFull = 204; // a stage's stars full
        private const byte ErrStarsNotFull = 205; // a stage's stars not full, or a hero's quality too low
        private const byte ErrNoPlunder = 206; // a target with nothing to plunder, or shielded
        private const byte ErrStaminaTooLow = 207; // too little plunder stamina
        private const byte ErrSoldOut = 208; // goods sold out
        private const byte ErrWheelClosed = 209; // a wheel round open, none left today, or too dear
        private const byte ErrNoWheelRound = 210; // no wheel round under way
        private const byte ErrFriendAsk = 211; // a player who is a friend already, or the player
        private const byte ErrFriendAnswer = 212; // an ask gone, or a friend list full
        private const byte ErrPresented = 213; // stamina sent to a friend today
        private const byte ErrNoStamina = 214; // no stamina to take, or the day's limit
        private const byte ErrNoChatTarget = 215; // a message empty, or with nobody to go to
        private const byte ErrBlacklist = 216; // a player who cannot go on the black list
        private const byte ErrChestsTooFew = 217; // too few chests or keys
        private const byte ErrSigned = 218; // signed in today
        private const byte ErrGiftCode = 219; // a gift code wrong or used
        private const byte ErrItemUse = 220; // an item too few, or used on nothing
        private const byte ErrCannotWear = 221; // equipment the hero cannot wear
        private const byte ErrNothingToWear = 222; // no equipment in the bag that fits
        private const byte ErrComposeCost = 223; // too little gold or too few diamonds to compose
        private const byte ErrHeroStar = 224; // too few fragments or gold, or the stars full
        private const byte ErrHeroQuality = 225; // a hero's level too low, or its equipment not all worn
        private const byte ErrSkillUp = 226; // a skill that cannot level up
        private const byte ErrSkillPoints = 227; // no more skill points today, or too few diamonds
        private const byte ErrSummon = 228; // a hero had, or too few fragments or gold
        private const byte ErrArenaTeam = 229; // an arena team that is not valid
        private const byte ErrArenaChallenge = 230; // a rank changed, no challenges left, or cooling down
        private const byte ErrArenaTicket = 231; // a ticket not needed, none left, or too few diamonds
        private const byte ErrArenaReset = 232; // no cooldown, a VIP level too low, or too few diamonds
        private const byte ErrNoCityBox = 233; // no city box waiting
        private const byte ErrDungeonClosed = 234; // a dungeon closed, too high, used up, cooling or too dear
        private const byte ErrExpeditionTeam = 235; // a hero dead or of too low a level
        private const byte ErrRevive = 236; // a hero alive, or too few revive tokens
        private const byte ErrStageClosed = 237; // a stage locked, used up today, or too dear
        private const byte ErrSweep = 238; // a stage that cannot be swept
        private const byte ErrStarAward = 239; // too few stars for an award, or taken
        private const byte ErrStageReset = 240; // a stage that cannot be reset

        private static Reply Refusal(byte errorId)
        {
            LJProcessErrorProtocol res = new LJProcessErrorProtocol();
            res.ErrorId = errorId;
            return new Reply(LJProtocolCode.LJProcessErrorCmd, res);
        }
    }
}
