/*
 * Kinds of skill action event, from PlayAnimation at 1 to DeadEffect at 11; Max is 12, one past
 * the last.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum SkillActionEventType
	{
		Unknown				= 0,
		PlayAnimation		= 1,
		PlayEffect			= 2,
		PlayAudio			= 3,
		PlayFireBallEffect	= 4,
		PlayCameraShake     = 5,
        ChangeMaterial      = 6,
        SwordShadow         = 7,
        Scale               = 8,
        LineEffect          = 9,
        Blow                = 10,
        DeadEffect          = 11,
		Max
	}
}
